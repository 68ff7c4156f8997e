namespace RenreVo {
    public partial class AccomplishmentsCursor : WishCursor {
    }
}
