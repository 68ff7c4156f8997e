/*
 * Purge (Task > Purge...): removes from the outline the completed non-repeating tasks done longer
 * ago than the document's purge horizon. A section goes when the wish and every wish in it are
 * done, none of them is governed by a repeating schedule (routinely or by calendar), and each was
 * last done before the horizon; otherwise its subtasks are looked at in turn. The removed records
 * stop existing and leave the outline for good: the caller empties the undo queue afterwards.
 */
using System;
using System.Collections.Generic;

internal static unsafe partial class NativeMethods
{
    /// <summary>Removes the completed tasks older than the purge horizon, telling the views.</summary>
    internal static void context_purge_completed_tasks(Context* context)
    {
        ContextData data = ContextData.Of(context);
        DateTime before = DateTime.Now - data.mPurgeHorizon;
        int i = 0;
        while (i < data.mWishes.Count)
        {
            WishRecord* w = (WishRecord*)data.mWishes[i];
            if (WishRecord.Exists(w) && CanPurge(data, w, before))
            {
                data.SetSectionExistence(w, RenreVo.RecordExistence.DoesNotExist);
                data.RemoveSection(w);
            }
            else
            {
                i++;
            }
        }
        data.ChangedCursors();
        data.BroadcastWish(c => c.broadcast_OnPurgedWishes());
    }

    /// <summary>True when every existing wish of w's section is done, not repeating, and last done before before.</summary>
    private static bool CanPurge(ContextData data, WishRecord* w, DateTime before)
    {
        foreach (IntPtr p in data.Section(w))
        {
            WishRecord* each = (WishRecord*)p;
            if (!WishRecord.Exists(each))
            {
                continue;
            }
            WishRecord* governor = Schedule.Governor(each);
            if (!each->Wish.mWishIsDone || (governor != null && Schedule.IsRepeating(governor)) || each->mLastDone >= before.Ticks)
            {
                return false;
            }
        }
        return true;
    }
}
