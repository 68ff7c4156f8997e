/*
 * The to-do order: which wishes the to-do list shows and in what order, and the accomplishments
 * list of wishes done.
 */
using System;
using System.Collections.Generic;

internal static unsafe class PriorityOrder
{
    /// <summary>Recomputes the priority list of a context: the existing wishes left to do, most important first.</summary>
    internal static void Update(PriorityList* list)
    {
        ContextData data = ContextData.Of(list->mContext);
        List<IntPtr> order = PriorityList.Order(list);
        order.Clear();
        foreach (IntPtr p in data.ExistingWishes())
        {
            WishRecord* w = (WishRecord*)p;
            if (!w->Wish.mWishIsDone && !Module.gll(w))
            {
                order.Add(p);
            }
        }
        List<IntPtr> outline = data.mWishes;
        order.Sort((a, b) =>
        {
            int byImportance = ((WishRecord*)b)->Wish.mWishImportance.CompareTo(((WishRecord*)a)->Wish.mWishImportance);
            return byImportance != 0 ? byImportance : outline.IndexOf(a).CompareTo(outline.IndexOf(b));
        });
        data.ChangedCursors();
    }

    /// <summary>
    /// The wishes of the order that can be done at place: Anywhere (null) takes the wishes that
    /// need no place, All Places every wish, a place the wishes at it or at a place it includes.
    /// </summary>
    internal static List<IntPtr> Filter(Context* context, List<IntPtr> order, PlaceRecord* place, bool includeClosed)
    {
        List<IntPtr> result = new List<IntPtr>();
        foreach (IntPtr p in order)
        {
            WishRecord* w = (WishRecord*)p;
            if (!WishRecord.Exists(w) || w->Wish.mWishIsDone)
            {
                continue;
            }
            if (PlaceRecord.CanDoAt(w->mPlace, place, includeClosed, DateTime.Now))
            {
                result.Add(p);
            }
        }
        return result;
    }

    /// <summary>The existing wishes done, within section when one is given, most recently done first.</summary>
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
        result.Sort((a, b) => ((WishRecord*)b)->mLastDone.CompareTo(((WishRecord*)a)->mLastDone));
        return result;
    }
}
