/*
 * Wraps a WishVisibility_t pointer for expanding and collapsing wishes. Both constructors store
 * the result of WishVisibility_new_copy instead of the pointer they are given, and every method
 * passes that stored pointer to the matching WishVisibility_ function.
 */
using System.Runtime.CompilerServices;
using RenreVo;

namespace RenreVo {
	using WishVisibility_t = global::WishVisibility;

	public partial class WishVisibility : IStorableObject {
		private unsafe WishVisibility_t* mVisibility;

		unsafe internal WishVisibility( WishVisibility_t* visibility ) {
			mVisibility = WishVisibility_new_copy( visibility );
		}

		unsafe public WishVisibility( WishVisibility visibility ) {
			mVisibility = WishVisibility_new_copy( visibility.Unwrap() );
		}

		unsafe public void ExpandAll() {
			WishVisibility_expand_all( mVisibility );
		}

		unsafe public void CollapseAll() {
			WishVisibility_collapse_all( mVisibility );
		}

		/// <summary>
		/// Reads other.mVisibility directly, so a null other throws NullReferenceException.
		/// </summary>
		unsafe public void CopyFrom( WishVisibility other ) {
			WishVisibility_copy_from(mVisibility, other.mVisibility); 
		}

		/// <summary>
		/// Hands out the stored pointer itself, so a caller that changes through it also changes
		/// this object.
		/// </summary>
		unsafe internal WishVisibility_t* Unwrap() {
			return mVisibility;
		}
	}
}
