/*
 * Adds visibility queries to a wish cursor by casting the inherited mWishCursor pointer to
 * VisibleWishCursor_t* and passing it to the matching VisibleWishCursor_ function.
 */
using System.Runtime.CompilerServices;
using RenreVo;

namespace RenreVo {
	using VisibleWishCursor_t = global::VisibleWishCursor;

	public partial class VisibleWishCursor : WishCursor {

		unsafe public void SetMaxLevel( int maxLevel ) {
			VisibleWishCursor_SetMaxLevel( (VisibleWishCursor_t*)mWishCursor, maxLevel );
		}

		/// <summary>
		/// The Wish is passed by its Unwrap() pointer, so a null w throws before any native call is
		/// made.
		/// </summary>
		unsafe public bool DisplayCollapsed( Wish w ) {
			return VisibleWishCursor_DisplayCollapsed( (VisibleWishCursor_t*)mWishCursor, w.Unwrap() );
		}

		unsafe public bool HasVisibleChildren( Wish w ) {
			return VisibleWishCursor_HasVisibleChildren( (VisibleWishCursor_t*)mWishCursor, w.Unwrap() );
		}
	}
}
