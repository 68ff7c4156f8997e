/*
 * Wraps a native wish-visibility object that each instance allocates for itself. Every constructor
 * reserves a fixed 140-byte block with Module1.@new and builds the native object there through
 * Module1.WishVisibilityConstruct, starting from a native pointer, another wrapper's object or a context. ExpandAll,
 * CollapseAll and CopyFrom then forward straight to that object. Unwrap hands its pointer to code
 * within the assembly.
 */
namespace RenreVo
{
	public partial class WishVisibility : IStorableObject
	{
		unsafe internal WishVisibility( global::WishVisibility * visibility )
		{
			global::WishVisibility * storage = (global::WishVisibility *)Module1.@new( 140u );
			try
			{
				mVisibility = storage == null? null : Module1.WishVisibilityConstruct( storage, visibility );
			}
			catch
			{
				Module1.delete( storage );
				throw;
			}
		}
		
		public unsafe WishVisibility( WishVisibility visibility )
		{
			global::WishVisibility * storage = (global::WishVisibility *)Module1.@new( 140u );
			try
			{
				mVisibility = storage == null? null : Module1.WishVisibilityConstruct( storage, visibility.mVisibility );
			}
			catch
			{
				Module1.delete( storage );
				throw;
			}
		}
		
		public unsafe WishVisibility( Context context )
		{
			global::WishVisibility * storage = (global::WishVisibility *)Module1.@new( 140u );
			try
			{
				mVisibility = storage == null? null : Module1.WishVisibilityConstruct( storage, context.Unwrap() );
			}
			catch
			{
				Module1.delete( storage );
				throw;
			}
		}
		
		public unsafe void ExpandAll()
		{
			mVisibility->ExpandAll();
		}
		
		public unsafe void CollapseAll()
		{
			mVisibility->CollapseAll();
		}
		
		public unsafe void CopyFrom( WishVisibility other )
		{
			mVisibility->Set( other.mVisibility );
		}
		
		internal unsafe global::WishVisibility * Unwrap()
		{
			return mVisibility;
		}
		
		unsafe private global::WishVisibility * mVisibility;
	}
}
