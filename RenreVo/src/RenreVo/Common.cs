/*
 * Declares two shared contracts. The first reads and writes stored objects as coded slots of a
 * given length. The second is a cursor that steps through wishes and reports their count and its
 * current position.
 */
using System;
using System.Runtime.InteropServices;

namespace RenreVo
{
	public interface IStorableObject
	{
		/// <summary>
		/// The result is marshalled as a one-byte value (U1) rather than a four-byte BOOL.
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		bool ReadSlot( DataInputStream stream, uint code, uint length );
		void WriteSlots( DataOutputStream stream );
	}
	public interface IWishCursor
	{
		ushort Count { get; }
		ushort Index { get; }
		Wish CurrentWish { get; }
		
		Wish Next();
		Wish Prev();
		Wish Goto( WishID id );
		Wish GotoFirst();
		Wish GotoLast(); 
		[return: MarshalAs( UnmanagedType.U1 )]
		bool Contains( Wish wish );
	}
}
