/*
 * The to-do order: which wishes the to-do list shows and in what order, and the accomplishments
 * list of wishes done.
 *
 * Updating the order first brings every wish's schedule and due state up to date (done repeating
 * wishes whose next occurrence is due come back). The order then holds the tasks left to do: the
 * existing wishes without existing children that are not done, postponed, skipped or caught up,
 * and that are not waiting, under a parent whose subtasks are completed in order, for an earlier
 * subtask. Past-due tasks come first, then due, then coming-due, then the rest; within each the
 * higher priority first, and outline order between equals. A task's priority is its importance
 * times the balance factor of its top-level section: with rebalance weight w (0 to 1), a section
 * whose share of the actual credits falls short of its share of the desired credits by the
 * fraction r of its desired share (r from -1 to 1, -1 when it is desired not at all) gets 1 + w*r.
 *
 * The order stays as it was computed until the next update, so that the list does not move under
 * the user (the Auto Update lock); a cursor shows the wishes of the order that still exist and can
 * be done at its place, those that can be done now (their place and the chosen one open) first.
 */
using System;
using System.Collections.Generic;

internal static unsafe class PriorityOrder
{
    /// <summary>Recomputes the priority list of a context at the present time.</summary>
    internal static void Update(PriorityList* list)
    {
        Update(list, DateTime.Now);
    }

    /// <summary>Recomputes the priority list of a context as at now.</summary>
    internal static void Update(PriorityList* list, DateTime now)
    {
        Context* context = list->mContext;
        ContextData data = ContextData.Of(context);
        List<IntPtr> existing = data.ExistingWishes();
        foreach (IntPtr p in existing)
        {
            Schedule.Refresh((WishRecord*)p, now);
        }

        Dictionary<IntPtr, double> balance = BalanceFactors(context, now);
        Dictionary<IntPtr, double> priority = new Dictionary<IntPtr, double>();
        Dictionary<IntPtr, int> position = new Dictionary<IntPtr, int>();
        List<IntPtr> order = PriorityList.Order(list);
        order.Clear();
        foreach (IntPtr p in existing)
        {
            WishRecord* w = (WishRecord*)p;
            if (!IsToDo(w))
            {
                continue;
            }
            order.Add(p);
            priority[p] = w->Wish.mWishImportance * balance[(IntPtr)Toplevel(w)];
            position[p] = position.Count;
        }
        order.Sort((a, b) =>
        {
            int byDue = Urgency((WishRecord*)b).CompareTo(Urgency((WishRecord*)a));
            if (byDue != 0)
            {
                return byDue;
            }
            int byPriority = priority[b].CompareTo(priority[a]);
            return byPriority != 0 ? byPriority : position[a].CompareTo(position[b]);
        });
        data.ChangedCursors();
    }

    /// <summary>True for a task left to do now: see the header.</summary>
    private static bool IsToDo(WishRecord* w)
    {
        if (w->Wish.mWishIsDone || Module.WishHasExistingChildren(w))
        {
            return false;
        }
        switch ((RenreVo.Wish.DueFlag)w->Wish.mDueFlag)
        {
            case RenreVo.Wish.DueFlag.kPostponedFlag:
            case RenreVo.Wish.DueFlag.kSkippedFlag:
            case RenreVo.Wish.DueFlag.kCaughtUpFlag:
                return false;
        }
        return !IsWaiting(w);
    }

    /// <summary>
    /// True when some ancestor completes its subtasks in order and the branch holding w has an
    /// existing earlier sibling that is not completely done.
    /// </summary>
    private static bool IsWaiting(WishRecord* w)
    {
        ContextData data = ContextData.Of(w->mContext);
        WishRecord* child = w;
        for (WishRecord* parent = data.Parent(w); parent != null; child = parent, parent = data.Parent(parent))
        {
            if (!parent->Wish.mWishIsStaged)
            {
                continue;
            }
            for (int i = data.IndexOf(parent) + 1, end = data.IndexOf(child); i < end; i++)
            {
                WishRecord* sibling = (WishRecord*)data.mWishes[i];
                if (sibling->Wish.mLevel == parent->Wish.mLevel + 1 && WishRecord.Exists(sibling) && !Module.WishSectionIsDone(sibling))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>How urgent the due state is: past due 3, due 2, coming due 1, otherwise 0.</summary>
    private static int Urgency(WishRecord* w)
    {
        switch ((RenreVo.Wish.DueFlag)w->Wish.mDueFlag)
        {
            case RenreVo.Wish.DueFlag.kPastDueFlag: return 3;
            case RenreVo.Wish.DueFlag.kDueFlag: return 2;
            case RenreVo.Wish.DueFlag.kComingDueFlag: return 1;
            default: return 0;
        }
    }

    /// <summary>The top-level wish whose section holds w.</summary>
    private static WishRecord* Toplevel(WishRecord* w)
    {
        ContextData data = ContextData.Of(w->mContext);
        while (w->Wish.mLevel > 1)
        {
            w = data.Parent(w);
        }
        return w;
    }

    /// <summary>The balance factor of each existing top-level section (see the header); 1 for all when nothing is desired.</summary>
    internal static Dictionary<IntPtr, double> BalanceFactors(Context* context, DateTime now)
    {
        List<IntPtr> toplevel = ContextData.Of(context).ToplevelWishes();
        double weight = context->mRebalanceWeight;
        double desired = 0;
        double actual = 0;
        Dictionary<IntPtr, double> credits = new Dictionary<IntPtr, double>();
        foreach (IntPtr p in toplevel)
        {
            desired += ((WishRecord*)p)->Wish.mDesiredCredits;
            credits[p] = RenreVo.Wish.Wrap((WishRecord*)p).TotalActualCredits(now);
            actual += credits[p];
        }
        Dictionary<IntPtr, double> factors = new Dictionary<IntPtr, double>();
        foreach (IntPtr p in toplevel)
        {
            double factor = 1;
            if (desired > 0)
            {
                double desiredShare = ((WishRecord*)p)->Wish.mDesiredCredits / desired;
                double actualShare = actual > 0 ? credits[p] / actual : 0;
                double shortfall = desiredShare > 0 ? (desiredShare - actualShare) / desiredShare : -1;
                factor = 1 + weight * Math.Max(-1, Math.Min(1, shortfall));
            }
            factors[p] = factor;
        }
        return factors;
    }

    /// <summary>
    /// The wishes of the order that still exist and can be done at place (see PlaceRecord.CanDoAt),
    /// those that can be done now first: their place, and the place chosen, are open now.
    /// </summary>
    internal static List<IntPtr> Filter(Context* context, List<IntPtr> order, PlaceRecord* place, bool includeClosed)
    {
        DateTime now = DateTime.Now;
        List<IntPtr> open = new List<IntPtr>();
        List<IntPtr> closed = new List<IntPtr>();
        foreach (IntPtr p in order)
        {
            WishRecord* w = (WishRecord*)p;
            if (!WishRecord.Exists(w) || !PlaceRecord.CanDoAt(w->mPlace, place, includeClosed, now))
            {
                continue;
            }
            PlaceRecord* own = PlaceRecord.ForWish(w->mPlace);
            if (PlaceRecord.CanDoAt(w->mPlace, place, false, now) && (own == null || PlaceRecord.IsOpenAt(own, now)))
            {
                open.Add(p);
            }
            else
            {
                closed.Add(p);
            }
        }
        open.AddRange(closed);
        return open;
    }

    /// <summary>The existing wishes done at some time, within section when one is given, most recently done first.</summary>
    internal static List<IntPtr> Accomplishments(Context* context, WishRecord* section)
    {
        ContextData data = ContextData.Of(context);
        List<IntPtr> source = section != null ? data.Section(section) : data.mWishes;
        List<IntPtr> result = new List<IntPtr>();
        foreach (IntPtr p in source)
        {
            WishRecord* w = (WishRecord*)p;
            if (WishRecord.Exists(w) && WishRecord.Completions(w).Count > 0)
            {
                result.Add(p);
            }
        }
        result.Sort((a, b) => LastCompletion((WishRecord*)b).CompareTo(LastCompletion((WishRecord*)a)));
        return result;
    }

    private static DateTime LastCompletion(WishRecord* w)
    {
        List<DateTime> completions = WishRecord.Completions(w);
        return completions[completions.Count - 1];
    }
}
