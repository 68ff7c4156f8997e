/*
 * What the program reads of a wish, from its native record: its name, notes, place, schedule and
 * the times it was done, and its neighbours in the outline. The outline is one list in order, so
 * a wish's section is the wish and the records after it at a deeper level.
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
                return new DateTime(mWishRecord->mLastDone);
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

        /// <summary>The record after this one in the outline.</summary>
        public Wish Next
        {
            get
            {
                ContextData data = ContextData.Of(mWishRecord->mContext);
                int index = data.IndexOf(mWishRecord) + 1;
                return index < data.mWishes.Count ? Wrap((WishRecord*)data.mWishes[index]) : null;
            }
        }

        /// <summary>The record after this wish's section.</summary>
        public Wish NextSection
        {
            get
            {
                ContextData data = ContextData.Of(mWishRecord->mContext);
                int end = data.SectionEnd(data.IndexOf(mWishRecord));
                return end < data.mWishes.Count ? Wrap((WishRecord*)data.mWishes[end]) : null;
            }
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

        /// <summary>The last record of this wish's section; the wish itself when it has none below.</summary>
        public Wish LastWishInSection
        {
            get
            {
                ContextData data = ContextData.Of(mWishRecord->mContext);
                return Wrap((WishRecord*)data.mWishes[data.SectionEnd(data.IndexOf(mWishRecord)) - 1]);
            }
        }

        /// <summary>The wish whose schedule this one keeps: itself or its nearest ancestor with one.</summary>
        public Wish GetWishGoverningSchedule()
        {
            for (Wish w = this; (object)w != null; w = w.Parent)
            {
                if (w.WishScheduleType != ScheduleType.kOnce)
                {
                    return w;
                }
            }
            return null;
        }

        /// <summary>
        /// The time the governing schedule makes the wish due (its lead time before the end) and the
        /// end itself; both stay as given when nothing governs the wish or it is done.
        /// </summary>
        public void GetEffectiveDueDate(ref DateTime dueTime, ref DateTime endTime)
        {
            Wish governor = GetWishGoverningSchedule();
            if ((object)governor == null || WishIsDone)
            {
                return;
            }
            DateTime end = governor.WishScheduledTime;
            if (governor.WishScheduleType == ScheduleType.kAccordingToDates)
            {
                Appointment appointment = null;
                end = WishContext.NextOccurrence(governor, governor.WishLastDone, ref appointment);
            }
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
        /// Where a wish dropped after prev at level lands: prev stays the wish to follow unless the
        /// level is deeper than prev allows, in which case the level is one below prev's.
        /// </summary>
        public Wish CorrectDropPosition(Wish prev, int level)
        {
            throw new NotImplementedException("Wish.CorrectDropPosition");
        }

        /// <summary>Takes the data of another version of this wish (a sync annotation).</summary>
        public void CopyDataFrom(Wish other)
        {
            throw new NotImplementedException("Wish.CopyDataFrom");
        }
    }
}
