/*
 * The cursor moves of every WishCursor, answered by its native cursor.
 */
namespace RenreVo
{
    public abstract unsafe partial class WishCursor
    {
        /// <summary>
        /// Read from the native cursor on every access rather than cached, so it follows changes to
        /// what the cursor holds; GotoLast relies on it.
        /// </summary>
        public virtual ushort Count
        {
            get
            {
                return NativeMethods.wish_cursor_count(mWishCursor);
            }
        }

        public virtual Wish CurrentWish
        {
            get
            {
                // Whatever the native cursor reports as current is wrapped as a Wish each time
                // this is read.
                return Wish.Wrap(NativeMethods.wish_cursor_current(mWishCursor));
            }
        }

        public virtual Wish Next()
        {
            // Steps one place forward (Prev uses -1) and returns the wrapped wish the native
            // cursor lands on.
            return Wish.Wrap(NativeMethods.wish_cursor_move(mWishCursor, 1));
        }

        public virtual Wish Prev()
        {
            return Wish.Wrap(NativeMethods.wish_cursor_move(mWishCursor, -1));
        }

        public virtual Wish Goto(WishID id)
        {
            return Wish.Wrap(NativeMethods.wish_cursor_goto_id(mWishCursor, id.ID));
        }

        /// <summary>Moves to wish; null when the cursor does not hold it.</summary>
        public virtual Wish Goto(Wish wish)
        {
            // Goes through the virtual Goto(WishID), so a subclass that overrides that overload
            // changes this one too.
            return Goto(new WishID(wish.ID));
        }

        public virtual Wish GotoFirst()
        {
            return Wish.Wrap(NativeMethods.wish_cursor_goto_index(mWishCursor, 0));
        }

        public virtual Wish GotoLast()
        {
            // Count is a ushort that is promoted to int before the subtraction, so on an empty
            // cursor the index passed is -1 rather than 65535.
            return Wish.Wrap(NativeMethods.wish_cursor_goto_index(mWishCursor, Count - 1));
        }

        public virtual bool Contains(Wish wish)
        {
            // The cast to object makes the null test a reference comparison that no == operator of
            // Wish can change, and the && keeps Unwrap from being called on null.
            return (object)wish != null && NativeMethods.wish_cursor_contains(mWishCursor, wish.Unwrap());
        }
    }
}
