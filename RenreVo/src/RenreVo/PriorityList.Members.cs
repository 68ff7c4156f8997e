/*
 * The priority list's own slots in a document.
 */
namespace RenreVo
{
    public partial class PriorityList
    {
        /// <summary>
        /// Passes the slot's code and length with the unwrapped stream to the native priority list,
        /// and returns its boolean answer unchanged.
        /// </summary>
        public unsafe bool ReadSlot(DataInputStream stream, uint code, uint length)
        {
            return NativeMethods.priority_list_read_slot(mPriorityList, stream.Unwrap(), code, length);
        }

        /// <summary>
        /// Writes the native priority list's slots to the unwrapped stream.
        /// </summary>
        public unsafe void WriteSlots(DataOutputStream stream)
        {
            NativeMethods.priority_list_write_slots(mPriorityList, stream.Unwrap());
        }
    }
}
