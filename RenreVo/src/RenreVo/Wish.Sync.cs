/*
 * What the reconciliation of a sync conflict does to a wish: it takes the data of the version the
 * user chose (see Native/Sync.Native.cs).
 */
namespace RenreVo
{
    public unsafe partial class Wish
    {
        /// <summary>Takes the data of another version of this wish (a sync annotation), keeping its place in the outline.</summary>
        public void CopyDataFrom(Wish other)
        {
            NativeMethods.wish_copy_data_from(mWishRecord, other.mWishRecord);
        }
    }
}
