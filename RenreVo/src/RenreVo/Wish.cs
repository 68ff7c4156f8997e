/*
 * Exposes a native wish record to managed code and walks lists of wishes. Wish holds one record
 * pointer, reads most properties straight from fixed places in it, and sends actions such as
 * toggling done or undeleting to Module1. WishCursor wraps a native cursor, adapts it to
 * IEnumerator so foreach works, and fires OnCursorChanged to subscribers.
 */
using System;

namespace RenreVo
{
    public partial class Wish
    {
        public enum ScheduleType
        {
            kOnce,
            kRoutinely,
            kAccordingToDates,
            kDueDate
        }

        public enum DueFlag
        {
            kNotDueFlag,
            kComingDueFlag,
            kDueFlag,
            kPastDueFlag,
            kPostponedFlag,
            kSkippedFlag,
            kCaughtUpFlag
        }

        private unsafe WishRecord *mWishRecord;

        /// <summary>
        /// Equality is by record: two separate wrappers around the same native record compare
        /// equal, two nulls are equal, and null never equals a live wish.
        /// </summary>
        public static unsafe bool operator ==(RenreVo.Wish lhs, RenreVo.Wish rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
            {
                return false;
            }
            return lhs.mWishRecord == rhs.mWishRecord;
        }

        public static bool operator !=(RenreVo.Wish lhs, RenreVo.Wish rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// False only for a wrapper holding a null record; Wrap(WishRecord*) returns null rather
        /// than wrapping a null pointer.
        /// </summary>
        public unsafe bool IsValid
        {
            get
            {
                return mWishRecord != null;
            }
        }

        public unsafe Context WishContext
        {
            get
            {
                return Context.Wrap(*(int*)((nint)mWishRecord + 60));
            }
        }

        /// <summary>
        /// Computed by Module1.WishSectionLevels, unlike Level, which is read from the record.
        /// </summary>
        public unsafe int LevelsInSection()
        {
            return Module1.WishSectionLevels(mWishRecord);
        }

        public unsafe int Level
        {
            get
            {
                // Stored as a 16-bit value and widened to int.
                return *(short*)((nint)mWishRecord + 104);
            }
        }

        public unsafe bool IsToplevel
        {
            get
            {
                return Module1.WishIsTopLevel(mWishRecord);
            }
        }

        public unsafe void ToggleWishDone(Context context)
        {
            Module1.WishToggleDone(mWishRecord, context.Unwrap());
            return;
        }

        /// <summary>
        /// UpdateScheduledTime views the record as its WishRecordBase for Module1.WishUpdateScheduledTime, while
        /// ResetScheduledTime calls Module1.WishClearScheduledTime on it directly.
        /// </summary>
        public unsafe void UpdateScheduledTime()
        {
            Module1.WishUpdateScheduledTime((WishRecordBase*)mWishRecord);
            return;
        }

        public unsafe void ResetScheduledTime()
        {
            Module1.WishClearScheduledTime(mWishRecord);
            return;
        }

        public unsafe bool IsCompletelyDone()
        {
            return Module1.WishSectionIsDone(mWishRecord);
        }

        public unsafe double WishImportance
        {
            get
            {
                return *(double*)((nint)mWishRecord + 96);
            }
        }

        public unsafe bool WishIsDone
        {
            get
            {
                // Any nonzero byte counts as done.
                return *(byte*)((nint)mWishRecord + 106) != 0;
            }
        }

        public unsafe int Hue
        {
            get
            {
                // Stored unsigned, so the result is always between 0 and 65535.
                return *(ushort*)((nint)mWishRecord + 216);
            }
        }

        public unsafe double Effort
        {
            get
            {
                return *(double*)((nint)mWishRecord + 208);
            }
        }

        public unsafe DueFlag WishDueFlag
        {
            get
            {
                // A raw int cast to DueFlag: 2 gives kDueFlag, and a number outside 0 to 6 stays
                // an unnamed DueFlag value.
                return (DueFlag)(*(int*)((nint)mWishRecord + 248));
            }
        }

        public unsafe double DesiredCredits
        {
            get
            {
                return *(double*)((nint)mWishRecord + 184);
            }
        }

        public unsafe ScheduleType WishScheduleType
        {
            get
            {
                return (ScheduleType)(*(int*)((nint)mWishRecord + 112));
            }
        }

        public unsafe bool WishIsStaged
        {
            get
            {
                return *(byte*)((nint)mWishRecord + 107) != 0;
            }
        }

        public unsafe bool HasExistingChildren()
        {
            return Module1.WishHasExistingChildren(mWishRecord);
        }

        public unsafe void Undelete()
        {
            Module1.WishRestoreSection(mWishRecord);
            return;
        }

        /// <summary>
        /// Tests a record field for zero directly, whereas Exists asks Module1.WishExistence; both treat 0 as
        /// existing.
        /// </summary>
        public unsafe bool ExistsLocally()
        {
            return *(int*)((nint)mWishRecord + 224) == 0;
        }

        public unsafe bool Exists
        {
            get
            {
                return Module1.WishExistence(mWishRecord) == 0;
            }
        }

        public unsafe bool HasAnnotations()
        {
            return Module1.WishHasAnnotations((WishRecordBase*)mWishRecord);
        }

        internal static unsafe RenreVo.Wish Wrap(global::Wish* wish)
        {
            // Reads a value from the native wish and wraps it only when it is nonzero; 0 yields
            // null.
            var record = (uint)(*(int*)((nint)wish + 4));
            if (record != 0)
            {
                return new RenreVo.Wish(record);
            }
            return null;
        }

        internal static unsafe RenreVo.Wish Wrap(WishRecord* wish)
        {
            if (wish == null)
            {
                return null;
            }
            return new RenreVo.Wish(wish);
        }

        internal unsafe WishRecord* Unwrap()
        {
            return mWishRecord;
        }

        /// <summary>
        /// Hands over the enum ordinal: kOnce 0, kRoutinely 1, kAccordingToDates 2, kDueDate 3.
        /// </summary>
        internal static int UnwrapScheduleType(ScheduleType schedule)
        {
            return (int)schedule;
        }
    }

    public abstract partial class WishCursor : RenreVo.IWishCursor, System.Collections.IEnumerator, IDisposable
    {
        private CursorChangedHandler mCursorChanged;

        protected unsafe global::WishCursor* mWishCursor;

        /// <summary>
        /// Set by Reset so the next MoveNext reports the first wish in place instead of stepping
        /// past it.
        /// </summary>
        private bool m_BeforeFirst;

        private unsafe WishCursorMonitorProxy* mWishMonitor;

        public abstract WishCursor Clone();

        public virtual unsafe ushort Index
        {
            get
            {
                return Module1.CursorPosition(mWishCursor);
            }
        }

        /// <summary>
        /// Iterates a reset clone, so a foreach leaves this cursor's own position untouched.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            var cursor = this.Clone();
            cursor.Reset();
            return cursor;
        }

        /// <summary>
        /// Example over wishes A and B: after Reset the cursor sits on A, so the first call returns
        /// true without moving. The second call gets B from Next, and the third gets null and
        /// returns false. On an empty list the first call already returns false.
        /// </summary>
        public virtual bool MoveNext()
        {
            if (m_BeforeFirst)
            {
                m_BeforeFirst = false;
                return !object.ReferenceEquals(this.CurrentWish, null);
            }
            return !object.ReferenceEquals(this.Next(), null);
        }

        public virtual object Current
        {
            get
            {
                return this.CurrentWish;
            }
        }

        public virtual void Reset()
        {
            GotoFirst();
            m_BeforeFirst = true;
        }

        internal unsafe global::WishCursor* Unwrap()
        {
            return mWishCursor;
        }

        /// <summary>
        /// Both accessors are synchronized on the instance, so concurrent subscribes do not lose a
        /// handler.
        /// </summary>
        public event CursorChangedHandler OnCursorChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                mCursorChanged = mCursorChanged + value;
                return;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                mCursorChanged = mCursorChanged - value;
                return;
            }
        }

        internal void broadcast_OnCursorChanged()
        {
            // Copying the handler to a local first means an unsubscribe between the null test and
            // the call cannot make it call null.
            var handler = mCursorChanged;
            if (handler != null)
            {
                handler();
            }
            return;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OnCursorChanged()
        {
            // Uses the same snapshot pattern as broadcast_OnCursorChanged, for subclasses to raise
            // the event.
            var handler = mCursorChanged;
            if (handler != null)
            {
                handler();
            }
            return;
        }
    }
}
