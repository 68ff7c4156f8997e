/*
 * Hands a native wish cursor pointer to the base cursor class through a private constructor.
 */
namespace RenreVo {
    public partial class AccomplishmentsCursor : WishCursor {
        private unsafe AccomplishmentsCursor(global::WishCursor* cursor) : base(cursor) {}
    }
}
