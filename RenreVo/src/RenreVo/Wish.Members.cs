/*
 * What the program reads of a wish, from its native record: its name, notes, place, schedule and
 * the times it was done, its neighbours in the outline, and where a section dragged below it
 * lands. The outline is one list in order, so a wish's section is the wish and the records after
 * it at a deeper level; deleted and archived records stay in the list, and the neighbours the
 * program walks by (Next, NextSection, LastWishInSection) are the existing ones.
 */
using System;

namespace RenreVo
{
    public unsafe partial class Wish
    {
        /// <summary>
        /// The due state of a wish; the program also names the states it draws: a done wish is Done
        /// whatever its flag.
        /// </summary>
        public enum DueFlag
        {
            kNotDueFlag,
            kComingDueFlag,
            kDueFlag,
            kPastDueFlag,
            kPostponedFlag,
            kSkippedFlag,
            kCaughtUpFlag,
            Done,
            Postponed = kPostponedFlag,
            Skipped = kSkippedFlag,
            CatchingUp = kCaughtUpFlag
        }

        public DueFlag WishDueFlag
        {
            get
            {
                return (DueFlag)mWishRecord->Wish.mDueFlag;
            }
        }

        public string Name
        {
            get
            {
                return WishRecord.Name(mWishRecord);
            }
        }

        public string Notes
        {
            get
            {
                return WishRecord.Notes(mWishRecord);
            }
        }

        /// <summary>The identifier of the wish in its context.</summary>
        public ulong ID
        {
            get
            {
                return mWishRecord->mID;
            }
        }

        /// <summary>The place the wish is done at; Anywhere when it needs none.</summary>
        public Place Place
        {
            get
            {
                return mWishRecord->mPlace == null ? Place.Anywhere : Place.Wrap(mWishRecord->mPlace);
            }
        }

        public DateTime WishScheduledTime
        {
            get
            {
                return new DateTime(mWishRecord->mScheduledTime);
            }
        }

        public DateTime WishLastDone
        {
            get
            {
                return new DateTime(mWishRecord->mLastDone);
            }
        }

        public TimeSpan WishLeadTime
        {
            get
            {
                return new TimeSpan(mWishRecord->mLeadTime);
            }
        }

        public TimeSpan WishPeriod
        {
            get
            {
                return new TimeSpan(mWishRecord->mPeriod);
            }
        }

        /// <summary>The last time the wish was done, or DateTime.MinValue.</summary>
        public DateTime MostRecentCompletion
        {
            get
            {
                System.Collections.Generic.List<DateTime> completions = WishRecord.Completions(mWishRecord);
                return completions.Count > 0 ? completions[completions.Count - 1] : DateTime.MinValue;
            }
        }

        /// <summary>The wish whose section holds this one directly; null for a top-level wish.</summary>
        public Wish Parent
        {
            get
            {
                return Wrap(ContextData.Of(mWishRecord->mContext).Parent(mWishRecord));
            }
        }

        /// <summary>The ancestor at level (1 is top level); the wish itself at its own level.</summary>
        public Wish Ancestor(int level)
        {
            WishRecord* record = mWishRecord;
            ContextData data = ContextData.Of(record->mContext);
            while (record != null && record->Wish.mLevel > level)
            {
                record = data.Parent(record);
            }
            return Wrap(record);
        }

        /// <summary>True when this wish is section or lies in its section.</summary>
        public bool IsInSection(Wish section)
        {
            return (object)section != null && ContextData.Of(mWishRecord->mContext).Section(section.mWishRecord).Contains((IntPtr)mWishRecord);
        }

        /// <summary>The existing wish after this one in the outline, or null.</summary>
        public Wish Next
        {
            get
            {
                ContextData data = ContextData.Of(mWishRecord->mContext);
                return FirstExistingFrom(data, data.IndexOf(mWishRecord) + 1);
            }
        }

        /// <summary>
        /// The existing wish after this wish's section, or null; going by Next from this wish
        /// reaches it after the section's existing wishes.
        /// </summary>
        public Wish NextSection
        {
            get
            {
                ContextData data = ContextData.Of(mWishRecord->mContext);
                return FirstExistingFrom(data, data.SectionEnd(data.IndexOf(mWishRecord)));
            }
        }

        private static Wish FirstExistingFrom(ContextData data, int index)
        {
            for (int i = index; i < data.mWishes.Count; i++)
            {
                if (WishRecord.Exists((WishRecord*)data.mWishes[i]))
                {
                    return Wrap((WishRecord*)data.mWishes[i]);
                }
            }
            return null;
        }

        /// <summary>The next existing wish after this section at this wish's level or above.</summary>
        public Wish NextExistingSection
        {
            get
            {
                ContextData data = ContextData.Of(mWishRecord->mContext);
                for (int i = data.SectionEnd(data.IndexOf(mWishRecord)); i < data.mWishes.Count; i++)
                {
                    WishRecord* w = (WishRecord*)data.mWishes[i];
                    if (WishRecord.Exists(w) && w->Wish.mLevel <= mWishRecord->Wish.mLevel)
                    {
                        return Wrap(w);
                    }
                }
                return null;
            }
        }

        /// <summary>The last existing wish of this wish's section; the wish itself when it has none below.</summary>
        public Wish LastWishInSection
        {
            get
            {
                ContextData data = ContextData.Of(mWishRecord->mContext);
                int index = data.IndexOf(mWishRecord);
                for (int i = data.SectionEnd(index) - 1; i > index; i--)
                {
                    if (WishRecord.Exists((WishRecord*)data.mWishes[i]))
                    {
                        return Wrap((WishRecord*)data.mWishes[i]);
                    }
                }
                return this;
            }
        }

        /// <summary>The wish whose schedule this one keeps: itself or its nearest ancestor with one.</summary>
        public Wish GetWishGoverningSchedule()
        {
            return Wrap(Schedule.Governor(mWishRecord));
        }

        /// <summary>
        /// The time the governing schedule makes the wish due (its lead time before the end) and the
        /// end itself, the governor's scheduled time (for a wish by calendar, its next event); both
        /// stay as given when nothing governs the wish, no time is set or the wish is done.
        /// </summary>
        public void GetEffectiveDueDate(ref DateTime dueTime, ref DateTime endTime)
        {
            Wish governor = GetWishGoverningSchedule();
            if ((object)governor == null || WishIsDone)
            {
                return;
            }
            DateTime end = governor.WishScheduledTime;
            if (end == DateTime.MinValue)
            {
                return;
            }
            endTime = end;
            dueTime = end - governor.WishLeadTime;
        }

        /// <summary>
        /// The credit the section earned by being done: each completion earns the wish's effort,
        /// halving with every credit half-life that has passed since.
        /// </summary>
        public double TotalActualCredits(DateTime now)
        {
            ContextData data = ContextData.Of(mWishRecord->mContext);
            double halfLife = data.mCreditHalfLife.TotalDays;
            double total = 0;
            foreach (IntPtr p in data.Section(mWishRecord))
            {
                WishRecord* w = (WishRecord*)p;
                if (!WishRecord.Exists(w))
                {
                    continue;
                }
                foreach (DateTime done in WishRecord.Completions(w))
                {
                    double age = Math.Max(0, (now - done).TotalDays);
                    total += w->Wish.mEffort * (halfLife > 0 ? Math.Pow(0.5, age / halfLife) : 1);
                }
            }
            return total;
        }

        /// <summary>
        /// The wish to put a dragged section after when it is dropped below this wish at level,
        /// so that the outline's sections stay whole: this wish when the section becomes its first
        /// subtask (level deeper than this wish's); otherwise the last record of the section of
        /// this wish's ancestor at level, passing over the dragged section's own records, so that
        /// the dropped section follows that ancestor with all its subtasks.
        /// </summary>
        public Wish CorrectDropPosition(Wish dragged, int level)
        {
            if (level > Level)
            {
                return this;
            }
            ContextData data = ContextData.Of(mWishRecord->mContext);
            System.Collections.Generic.List<IntPtr> draggedSection = data.Section(dragged.mWishRecord);
            int i = data.SectionEnd(data.IndexOf(Ancestor(level).mWishRecord)) - 1;
            while (draggedSection.Contains(data.mWishes[i]))
            {
                i--;
            }
            return Wrap((WishRecord*)data.mWishes[i]);
        }
    }
}
