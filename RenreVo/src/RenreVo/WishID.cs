/*
 * Identifies a wish within its context, as the cursors' Goto takes it.
 */
namespace RenreVo
{
    public struct WishID
    {
        private ulong mID;

        public WishID(ulong id)
        {
            mID = id;
        }

        public ulong ID
        {
            get
            {
                return mID;
            }
        }
    }
}
