/*
 * Contract for stepping through wishes by position, by ID or to either end.
 */
using System;

namespace RenreVo {
public interface IWishCursor {
	ushort Count { get; }
	ushort Index { get; }
	Wish CurrentWish { get; }

	Wish Next();
	Wish Prev();
	Wish Goto( WishID id);
	Wish GotoFirst();
	Wish GotoLast();
	bool Contains( Wish wish);
}
}
