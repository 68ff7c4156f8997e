/*
 * The sample plan a new document gets when no sample file lies beside the program: a few
 * top-level tasks with subtasks, some routine, and a place where some of them are done.
 */
using System;
using System.Collections.Generic;

internal static unsafe partial class NativeMethods
{
    /// <summary>
    /// Builds one place and eleven wishes in outline order, then inserts them all at index
    /// mWishes.Count, after any wishes the context already holds.
    /// </summary>
    internal static void desktop_context_create_initial_data(Context* context)
    {
        ContextData data = ContextData.Of(context);
        // The place goes into mPlaces first, so the wishes that set mPlace to it below point at a
        // place the context already lists.
        PlaceRecord* home = PlaceRecord.New(context, data.NewID(), "Home");
        data.mPlaces.Add((IntPtr)home);

        // The third argument of WishRecord.New is the outline level, so list order carries the
        // outline: each level-2 wish sits under the nearest level-1 wish before it.
        List<IntPtr> wishes = new List<IntPtr>();
        WishRecord* w;
        wishes.Add((IntPtr)WishRecord.New(context, "Health", 1));
        w = WishRecord.New(context, "Exercise", 2);
        w->Wish.mWishScheduleType = (int)RenreVo.Wish.ScheduleType.kRoutinely;
        // Periods and times are stored as ticks: two days is 1,728,000,000,000 ticks.
        w->mPeriod = TimeSpan.FromDays(2).Ticks;
        w->mScheduledTime = DateTime.Today.AddHours(18).Ticks;
        w->Wish.mWishImportance = 0.75;
        wishes.Add((IntPtr)w);
        wishes.Add((IntPtr)WishRecord.New(context, "Cook a healthy dinner", 2));
        ((WishRecord*)wishes[wishes.Count - 1])->mPlace = home;
        wishes.Add((IntPtr)WishRecord.New(context, "Family", 1));
        wishes.Add((IntPtr)WishRecord.New(context, "Call parents", 2));
        w = WishRecord.New(context, "Plan a weekend trip", 2);
        w->Wish.mWishImportance = 0.25;
        wishes.Add((IntPtr)w);
        wishes.Add((IntPtr)WishRecord.New(context, "Work", 1));
        wishes.Add((IntPtr)WishRecord.New(context, "Answer e-mail", 2));
        w = WishRecord.New(context, "Finish the report", 2);
        w->Wish.mWishScheduleType = (int)RenreVo.Wish.ScheduleType.kDueDate;
        // Due three days from today at 17:00, with a lead time of one day.
        w->mScheduledTime = DateTime.Today.AddDays(3).AddHours(17).Ticks;
        w->mLeadTime = TimeSpan.FromDays(1).Ticks;
        wishes.Add((IntPtr)w);
        wishes.Add((IntPtr)WishRecord.New(context, "Home", 1));
        w = WishRecord.New(context, "Water the plants", 2);
        w->mPlace = home;
        w->Wish.mWishScheduleType = (int)RenreVo.Wish.ScheduleType.kRoutinely;
        // A weekly routine that, unlike Exercise, gets no scheduled time.
        w->mPeriod = TimeSpan.FromDays(7).Ticks;
        wishes.Add((IntPtr)w);
        data.InsertWishes(data.mWishes.Count, wishes);
    }
}
