/*
 * The outline visibility's own slots in a document.
 */
namespace RenreVo
{
    public partial class WishVisibility
    {
        public unsafe bool ReadSlot(DataInputStream stream, uint code, uint length)
        {
            // Passes the slot's code and length, with the native stream, to the native visibility
            // and returns its bool unchanged.
            return NativeMethods.wish_visibility_read_slot(mVisibility, stream.Unwrap(), code, length);
        }

        public unsafe void WriteSlots(DataOutputStream stream)
        {
            // Writes all of the visibility's own slots with a single native call.
            NativeMethods.wish_visibility_write_slots(mVisibility, stream.Unwrap());
        }
    }
}
