/*
 * Forwards calls to a native visible-wish cursor by casting the base class's mWishCursor pointer
 * to global::VisibleWishCursor. Because the constructor is private, only this class can create
 * instances.
 */
using System.Runtime.InteropServices;

namespace RenreVo
{
	public partial class VisibleWishCursor : WishCursor
	{
	  	unsafe private VisibleWishCursor( global::WishCursor * cursor ) : base( cursor ) { }
		unsafe public void SetMaxLevel( int maxLevel )
		{
			((global::VisibleWishCursor*)mWishCursor)->SetMaxLevel( maxLevel );
		}
		[return: MarshalAs( UnmanagedType.U1 )]
		unsafe public bool DisplayCollapsed( Wish w )
		{
			return ((global::VisibleWishCursor*)mWishCursor)->DisplayCollapsed( w.Unwrap() );
		}
		
		[return: MarshalAs( UnmanagedType.U1 )]
		unsafe public bool DisplayCollapsed()
		{
			// Reads the native cursor's current field, so the answer follows wherever the cursor
			// last moved.
			return ((global::VisibleWishCursor*)mWishCursor)->DisplayCollapsed( ((global::VisibleWishCursor*)mWishCursor)->current );
		}
		
		[return: MarshalAs( UnmanagedType.U1 )]
		unsafe public bool HasVisibleChildren( Wish w )
		{
			return ((global::VisibleWishCursor*)mWishCursor)->HasVisibleChildren( w.Unwrap() );
		}
		
		private WishVisibility mManagedVisibility;
	}
}
