/*
 * The wish's name and the rest of what the program reads of a wish, from its native record.
 */
namespace RenreVo
{
    public partial class Wish
    {
        public unsafe string Name
        {
            get
            {
                return WishRecord.Name(mWishRecord);
            }
        }
    }
}
