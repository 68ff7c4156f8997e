/*
 * The constructors and members of the cursors, the locator, the priority list and the visibility
 * that the program uses: the outline's cursor over what the visibility shows, the to-do list's
 * cursor over the priority list at a place, the accomplishments' cursor, and the locator that
 * maps a list's rows to the wishes shown in them.
 */
using System;

namespace RenreVo
{
    public abstract unsafe partial class WishCursor
    {
        /// <summary>
        /// Detaches the cursor from its document; it is not used afterwards. The cursor is its own
        /// enumerator, so it is no IDisposable: a foreach over it would dispose it.
        /// </summary>
        public void Dispose()
        {
            if (mWishCursor != null)
            {
                global::WishCursor.Delete(mWishCursor);
                mWishCursor = null;
            }
        }
    }

    public unsafe partial class VisibleWishCursor
    {
        /// <summary>The wishes of context that visibility shows, down to maxLevel.</summary>
        public VisibleWishCursor(Context context, int maxLevel, WishVisibility visibility)
            : this(NativeMethods.visible_wish_cursor_construct(context.Unwrap(), maxLevel, visibility.Unwrap()))
        {
            mManagedVisibility = visibility;
        }
    }

    public unsafe partial class WishPriorityCursor
    {
        /// <summary>The wishes of the priority list that can be done at place (closed places too when includeClosed).</summary>
        public WishPriorityCursor(Context context, PriorityList list, Place place, bool includeClosed)
            : this(NativeMethods.priority_cursor_construct(context.Unwrap(), list.Unwrap(), (object)place == null ? null : place.Unwrap(), includeClosed))
        {
        }
    }

    public unsafe partial class AccomplishmentsCursor
    {
        /// <summary>The tasks done in context, most recent first.</summary>
        public AccomplishmentsCursor(Context context)
            : this(NativeMethods.accomplishments_cursor_construct(context.Unwrap()))
        {
        }

        /// <summary>Shows only the tasks done in section; null shows them all.</summary>
        public void SetSection(Wish section)
        {
            global::WishCursor.StateOf(mWishCursor).mSection = (object)section == null ? null : section.Unwrap();
            NativeMethods.wish_cursor_refresh(mWishCursor);
        }
    }

    public unsafe partial class PriorityList
    {
        /// <summary>Recomputes the to-do order.</summary>
        public void Update()
        {
            PriorityOrder.Update(mPriorityList);
        }
    }

    public unsafe partial class WishVisibility
    {
        /// <summary>Collapses an expanded wish or expands a collapsed one; false when it has no children.</summary>
        public bool CollapseExpand(Wish wish)
        {
            if ((object)wish == null || !wish.HasExistingChildren())
            {
                return false;
            }
            System.Collections.Generic.HashSet<ulong> collapsed = global::WishVisibility.Collapsed(mVisibility);
            if (!collapsed.Remove(wish.ID))
            {
                collapsed.Add(wish.ID);
            }
            global::WishVisibility.Changed(mVisibility);
            return true;
        }
    }

    public unsafe partial class ObjectLocator
    {
        /// <summary>Locates wish in the row that ends at high, below the rows already located.</summary>
        public void Add(int high, Wish wish)
        {
            NativeMethods.object_locator_base_add((ObjectLocatorBase*)mWishLocator, (IntPtr)wish.Unwrap(), high);
        }

        /// <summary>The wish shown at y, or null.</summary>
        public Wish LocationToWish(int y)
        {
            return LocationToWish(y, new Range(0, 0));
        }

        /// <summary>The wish shown at y, or null; range gets the top and bottom of its row.</summary>
        public Wish LocationToWish(int y, Range range)
        {
            int low, high;
            IntPtr record = NativeMethods.object_locator_base_find((ObjectLocatorBase*)mWishLocator, y, out low, out high);
            range.low = low;
            range.high = high;
            return Wish.Wrap((WishRecord*)record);
        }

        /// <summary>The top and bottom of the row that shows wish; both 0 when it is not shown.</summary>
        public Range ObjectToLocation(Wish wish)
        {
            int low, high;
            NativeMethods.object_locator_base_locate((ObjectLocatorBase*)mWishLocator, (IntPtr)wish.Unwrap(), out low, out high);
            return new Range(low, high);
        }
    }
}
