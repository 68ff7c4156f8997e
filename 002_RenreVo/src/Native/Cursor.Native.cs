/*
 * The native cursors over the wish tree (the outline, the to-do list and the accomplishments),
 * the outline's visibility state and the to-do list's priority list.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>A native cursor: its list of wishes lives in a managed object reached through mState.</summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct WishCursor
{
    internal LBWindowsPlatform.String mState;
}

/// <summary>The outline's cursor: the wishes its visibility shows, down to a maximum level.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct VisibleWishCursor
{
    internal WishCursor mCursor;
    internal WishRecord* current;

    internal void SetMaxLevel(int maxLevel) { throw new NotImplementedException("VisibleWishCursor.SetMaxLevel"); }
    internal bool DisplayCollapsed(WishRecord* wish) { throw new NotImplementedException("VisibleWishCursor.DisplayCollapsed"); }
    internal bool HasVisibleChildren(WishRecord* wish) { throw new NotImplementedException("VisibleWishCursor.HasVisibleChildren"); }
}

/// <summary>Which sections of the outline are collapsed.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct WishVisibility
{
    internal LBWindowsPlatform.String mState;

    internal void CollapseAll() { throw new NotImplementedException("WishVisibility.CollapseAll"); }
    internal void ExpandAll() { throw new NotImplementedException("WishVisibility.ExpandAll"); }
    internal void Set(WishVisibility* other) { throw new NotImplementedException("WishVisibility.Set"); }
}

/// <summary>The to-do order of a context's wishes.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct PriorityList
{
    internal LBWindowsPlatform.String mState;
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
    /// <summary>Builds the monitor proxy of a managed cursor.</summary>
    internal static RenreVo.WishCursor.WishCursorMonitorProxy* dnv(RenreVo.WishCursor.WishCursorMonitorProxy* proxy, RenreVo.WishCursor cursor)
    {
        LBWindowsPlatform.String.Assign(&proxy->mCursor, cursor);
        return proxy;
    }

    internal static ushort ggf(WishCursor* cursor) { throw new NotImplementedException("Module.ggf"); }
}

internal static unsafe partial class Module1
{
    internal static WishVisibility* gto(WishVisibility* storage, WishVisibility* other) { throw new NotImplementedException("Module1.gto"); }
    internal static WishVisibility* gto(WishVisibility* storage, Context* context) { throw new NotImplementedException("Module1.gto"); }
}

internal static unsafe partial class NativeMethods
{
    internal static PriorityList* priority_list_construct(PriorityList* memory, Context* context) { throw new NotImplementedException("NativeMethods.priority_list_construct"); }
}

internal static unsafe partial class NativeMethods
{
    internal static ushort wish_cursor_count(WishCursor* cursor) { throw new NotImplementedException("NativeMethods.wish_cursor_count"); }
    internal static WishRecord* wish_cursor_current(WishCursor* cursor) { throw new NotImplementedException("NativeMethods.wish_cursor_current"); }
    internal static WishRecord* wish_cursor_move(WishCursor* cursor, int step) { throw new NotImplementedException("NativeMethods.wish_cursor_move"); }
    internal static WishRecord* wish_cursor_goto_id(WishCursor* cursor, ulong id) { throw new NotImplementedException("NativeMethods.wish_cursor_goto_id"); }
    internal static WishRecord* wish_cursor_goto_index(WishCursor* cursor, int index) { throw new NotImplementedException("NativeMethods.wish_cursor_goto_index"); }
    internal static bool wish_cursor_contains(WishCursor* cursor, WishRecord* wish) { throw new NotImplementedException("NativeMethods.wish_cursor_contains"); }
    internal static bool priority_list_read_slot(PriorityList* list, DataInputStream* stream, uint code, uint length) { throw new NotImplementedException("NativeMethods.priority_list_read_slot"); }
    internal static void priority_list_write_slots(PriorityList* list, DataOutputStream* stream) { throw new NotImplementedException("NativeMethods.priority_list_write_slots"); }
    internal static bool wish_visibility_read_slot(WishVisibility* visibility, DataInputStream* stream, uint code, uint length) { throw new NotImplementedException("NativeMethods.wish_visibility_read_slot"); }
    internal static void wish_visibility_write_slots(WishVisibility* visibility, DataOutputStream* stream) { throw new NotImplementedException("NativeMethods.wish_visibility_write_slots"); }
}
