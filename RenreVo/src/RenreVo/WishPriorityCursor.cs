/*
 * Declares a WishCursor subtype whose only member is a private constructor that passes the native
 * cursor to its base.
 */
namespace RenreVo
{
	public partial class WishPriorityCursor : WishCursor
	{
	  	unsafe private WishPriorityCursor( global::WishCursor * cursor ) : base( cursor ) { }
	}
}
