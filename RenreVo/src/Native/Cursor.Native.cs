/*
 * The native cursors over the wish tree (the outline, the to-do list and the accomplishments),
 * the outline's visibility state and the to-do list's priority list. A cursor keeps the list of
 * wishes it shows and its position in a managed State reached through mState; the context tells
 * every cursor over it to recompute that list whenever the wishes change, and the cursor then
 * tells its managed wrapper through the monitor proxy. A change of the outline's visibility
 * (collapse, expand) makes only the cursors that show it recompute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>A native cursor: its list of wishes lives in a managed object reached through mState.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct WishCursor
{
    internal LBWindowsPlatform.String mState;

    internal enum Kind
    {
        Visible, Priority, Accomplishments
    }

    internal sealed class State
    {
        internal Kind mKind;
        internal Context* mContext;
        internal List<IntPtr> mWishes = new List<IntPtr>();
        internal int mIndex;
        internal IntPtr mMonitor;
        internal int mMaxLevel;
        internal WishVisibility* mVisibility;
        internal PriorityList* mPriorityList;
        internal PlaceRecord* mPlace;
        internal bool mIncludeClosed;
        internal WishRecord* mSection;
    }

    internal static State StateOf(WishCursor* cursor)
    {
        return (State)LBWindowsPlatform.String.Target(&cursor->mState);
    }

    /// <summary>A new cursor of kind over context, registered with the context for changes.</summary>
    internal static WishCursor* New(Context* context, Kind kind, int size)
    {
        WishCursor* cursor = (WishCursor*)NativeHeap.New((uint)size);
        State state = new State();
        state.mKind = kind;
        state.mContext = context;
        LBWindowsPlatform.String.Assign(&cursor->mState, state);
        ContextData.Of(context).mCursors.Add((IntPtr)cursor);
        return cursor;
    }

    /// <summary>Unregisters the cursor from its context and frees it.</summary>
    internal static void Delete(WishCursor* cursor)
    {
        State state = StateOf(cursor);
        ContextData.Of(state.mContext).mCursors.Remove((IntPtr)cursor);
        LBWindowsPlatform.String.ReleaseHandle(&cursor->mState);
        NativeHeap.Delete(cursor);
    }
}

/// <summary>The outline's cursor: the wishes its visibility shows, down to a maximum level.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct VisibleWishCursor
{
    internal WishCursor mCursor;
    internal WishRecord* current;

    internal void SetMaxLevel(int maxLevel)
    {
        fixed (VisibleWishCursor* self = &this)
        {
            WishCursor.StateOf(&self->mCursor).mMaxLevel = maxLevel;
            NativeMethods.wish_cursor_refresh(&self->mCursor);
        }
    }

    /// <summary>True when the wish has children that its visibility hides.</summary>
    internal bool DisplayCollapsed(WishRecord* wish)
    {
        fixed (VisibleWishCursor* self = &this)
        {
            WishCursor.State state = WishCursor.StateOf(&self->mCursor);
            return wish != null && Module.WishHasExistingChildren(wish) && WishVisibility.IsCollapsed(state.mVisibility, wish);
        }
    }

    /// <summary>True when the wish has existing children that are shown.</summary>
    internal bool HasVisibleChildren(WishRecord* wish)
    {
        fixed (VisibleWishCursor* self = &this)
        {
            WishCursor.State state = WishCursor.StateOf(&self->mCursor);
            return Module.WishHasExistingChildren(wish) && !WishVisibility.IsCollapsed(state.mVisibility, wish) && wish->Wish.mLevel < state.mMaxLevel;
        }
    }
}

/// <summary>Which sections of the outline are collapsed, as the set of collapsed wishes' identifiers.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct WishVisibility
{
    internal LBWindowsPlatform.String mState;
    internal Context* mContext;

    internal static HashSet<ulong> Collapsed(WishVisibility* visibility)
    {
        return (HashSet<ulong>)LBWindowsPlatform.String.Target(&visibility->mState);
    }

    internal static bool IsCollapsed(WishVisibility* visibility, WishRecord* wish)
    {
        return visibility != null && Collapsed(visibility).Contains(wish->mID);
    }

    /// <summary>Collapses every wish that has children.</summary>
    internal void CollapseAll()
    {
        fixed (WishVisibility* self = &this)
        {
            HashSet<ulong> collapsed = Collapsed(self);
            foreach (IntPtr p in ContextData.Of(mContext).mWishes)
            {
                if (Module.WishHasExistingChildren((WishRecord*)p))
                {
                    collapsed.Add(((WishRecord*)p)->mID);
                }
            }
            Changed(self);
        }
    }

    /// <summary>Expands every wish.</summary>
    internal void ExpandAll()
    {
        fixed (WishVisibility* self = &this)
        {
            Collapsed(self).Clear();
            Changed(self);
        }
    }

    /// <summary>Takes the collapsed set of other.</summary>
    internal void Set(WishVisibility* other)
    {
        fixed (WishVisibility* self = &this)
        {
            HashSet<ulong> collapsed = Collapsed(self);
            collapsed.Clear();
            collapsed.UnionWith(Collapsed(other));
            Changed(self);
        }
    }

    /// <summary>
    /// Tells the cursors that show this visibility to recompute their lists; a copy kept for
    /// undo is shown by none, so taking one changes nothing on screen.
    /// </summary>
    internal static void Changed(WishVisibility* visibility)
    {
        foreach (IntPtr cursor in ContextData.Of(visibility->mContext).mCursors.ToArray())
        {
            if (WishCursor.StateOf((WishCursor*)cursor).mVisibility == visibility)
            {
                NativeMethods.wish_cursor_refresh((WishCursor*)cursor);
            }
        }
    }
}

/// <summary>The to-do order of a context's wishes.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct PriorityList
{
    internal LBWindowsPlatform.String mState;
    internal Context* mContext;

    internal static List<IntPtr> Order(PriorityList* list)
    {
        return (List<IntPtr>)LBWindowsPlatform.String.Target(&list->mState);
    }
}

namespace RenreVo
{
    public abstract partial class WishCursor
    {
        /// <summary>Tells the managed cursor when its native cursor's list changes.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 36)]
        internal struct WishCursorMonitorProxy
        {
            internal LBWindowsPlatform.String mCursor;
        }
    }
}

internal static unsafe partial class Module
{
    /// <summary>Builds the monitor proxy of a managed cursor and attaches it to the native cursor.</summary>
    internal static RenreVo.WishCursor.WishCursorMonitorProxy* NewCursorMonitorProxy(RenreVo.WishCursor.WishCursorMonitorProxy* proxy, RenreVo.WishCursor cursor)
    {
        LBWindowsPlatform.String.Assign(&proxy->mCursor, cursor);
        if (cursor.Unwrap() != null)
        {
            WishCursor.StateOf(cursor.Unwrap()).mMonitor = (IntPtr)proxy;
        }
        return proxy;
    }

    /// <summary>The position of the cursor in its list.</summary>
    internal static ushort CursorPosition(WishCursor* cursor)
    {
        return (ushort)WishCursor.StateOf(cursor).mIndex;
    }
}

internal static unsafe partial class Module1
{
    /// <summary>Builds a visibility in storage with the collapsed set of other.</summary>
    internal static WishVisibility* WishVisibilityConstruct(WishVisibility* storage, WishVisibility* other)
    {
        storage->mContext = other->mContext;
        LBWindowsPlatform.String.Assign(&storage->mState, new HashSet<ulong>(WishVisibility.Collapsed(other)));
        return storage;
    }

    /// <summary>Builds the visibility of a context in storage, with every section collapsed.</summary>
    internal static WishVisibility* WishVisibilityConstruct(WishVisibility* storage, Context* context)
    {
        storage->mContext = context;
        LBWindowsPlatform.String.Assign(&storage->mState, new HashSet<ulong>());
        storage->CollapseAll();
        return storage;
    }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>Recomputes the cursor's list, keeps it on the same wish where it can, and tells its wrapper.</summary>
    internal static void wish_cursor_refresh(WishCursor* cursor)
    {
        WishCursor.State state = WishCursor.StateOf(cursor);
        IntPtr current = state.mIndex < state.mWishes.Count ? state.mWishes[state.mIndex] : IntPtr.Zero;
        ContextData data = ContextData.Of(state.mContext);
        List<IntPtr> wishes = new List<IntPtr>();
        switch (state.mKind)
        {
            case WishCursor.Kind.Visible:
                int hiddenBelow = int.MaxValue;
                foreach (IntPtr p in data.mWishes)
                {
                    WishRecord* w = (WishRecord*)p;
                    if (!WishRecord.Exists(w))
                    {
                        continue;
                    }
                    if (w->Wish.mLevel > hiddenBelow)
                    {
                        continue;
                    }
                    hiddenBelow = int.MaxValue;
                    if (w->Wish.mLevel <= state.mMaxLevel)
                    {
                        wishes.Add(p);
                    }
                    if (WishVisibility.IsCollapsed(state.mVisibility, w))
                    {
                        hiddenBelow = w->Wish.mLevel;
                    }
                }
                break;
            case WishCursor.Kind.Priority:
                wishes = PriorityOrder.Filter(state.mContext, PriorityList.Order(state.mPriorityList), state.mPlace, state.mIncludeClosed);
                break;
            case WishCursor.Kind.Accomplishments:
                wishes = PriorityOrder.Accomplishments(state.mContext, state.mSection);
                break;
        }
        state.mWishes = wishes;
        int index = wishes.IndexOf(current);
        state.mIndex = index >= 0 ? index : Math.Max(0, Math.Min(state.mIndex, wishes.Count - 1));
        if (state.mMonitor != IntPtr.Zero)
        {
            RenreVo.WishCursor managed = (RenreVo.WishCursor)LBWindowsPlatform.String.Target(&((RenreVo.WishCursor.WishCursorMonitorProxy*)state.mMonitor)->mCursor);
            managed.broadcast_OnCursorChanged();
        }
    }

    internal static ushort wish_cursor_count(WishCursor* cursor)
    {
        return (ushort)WishCursor.StateOf(cursor).mWishes.Count;
    }

    internal static WishRecord* wish_cursor_current(WishCursor* cursor)
    {
        WishCursor.State state = WishCursor.StateOf(cursor);
        return state.mIndex < state.mWishes.Count ? (WishRecord*)state.mWishes[state.mIndex] : null;
    }

    /// <summary>Steps the cursor; past either end it stays put and answers null.</summary>
    internal static WishRecord* wish_cursor_move(WishCursor* cursor, int step)
    {
        WishCursor.State state = WishCursor.StateOf(cursor);
        int index = state.mIndex + step;
        if (index < 0 || index >= state.mWishes.Count)
        {
            return null;
        }
        state.mIndex = index;
        return (WishRecord*)state.mWishes[index];
    }

    /// <summary>Moves to the wish with identifier id; null when the cursor does not hold it.</summary>
    internal static WishRecord* wish_cursor_goto_id(WishCursor* cursor, ulong id)
    {
        WishCursor.State state = WishCursor.StateOf(cursor);
        for (int i = 0; i < state.mWishes.Count; i++)
        {
            if (((WishRecord*)state.mWishes[i])->mID == id)
            {
                state.mIndex = i;
                return (WishRecord*)state.mWishes[i];
            }
        }
        return null;
    }

    internal static WishRecord* wish_cursor_goto_index(WishCursor* cursor, int index)
    {
        WishCursor.State state = WishCursor.StateOf(cursor);
        if (index < 0 || index >= state.mWishes.Count)
        {
            return null;
        }
        state.mIndex = index;
        return (WishRecord*)state.mWishes[index];
    }

    internal static bool wish_cursor_contains(WishCursor* cursor, WishRecord* wish)
    {
        return WishCursor.StateOf(cursor).mWishes.Contains((IntPtr)wish);
    }

    internal static PriorityList* priority_list_construct(PriorityList* memory, Context* context)
    {
        memory->mContext = context;
        LBWindowsPlatform.String.Assign(&memory->mState, new List<IntPtr>());
        return memory;
    }
}

internal static unsafe partial class NativeMethods
{
    internal static WishCursor* visible_wish_cursor_construct(Context* context, int maxLevel, WishVisibility* visibility)
    {
        WishCursor* cursor = WishCursor.New(context, WishCursor.Kind.Visible, sizeof(VisibleWishCursor));
        WishCursor.State state = WishCursor.StateOf(cursor);
        state.mMaxLevel = maxLevel;
        state.mVisibility = visibility;
        wish_cursor_refresh(cursor);
        return cursor;
    }

    internal static WishCursor* priority_cursor_construct(Context* context, PriorityList* list, PlaceRecord* place, bool includeClosed)
    {
        WishCursor* cursor = WishCursor.New(context, WishCursor.Kind.Priority, sizeof(WishCursor));
        WishCursor.State state = WishCursor.StateOf(cursor);
        state.mPriorityList = list;
        state.mPlace = place;
        state.mIncludeClosed = includeClosed;
        wish_cursor_refresh(cursor);
        return cursor;
    }

    internal static WishCursor* accomplishments_cursor_construct(Context* context)
    {
        WishCursor* cursor = WishCursor.New(context, WishCursor.Kind.Accomplishments, sizeof(WishCursor));
        wish_cursor_refresh(cursor);
        return cursor;
    }
}
