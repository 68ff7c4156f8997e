/*
 * Wraps a pointer to a native wish record so managed code can read its fields directly and change
 * it through native Module calls. Instances come only from the static Wrap methods, which return
 * null rather than wrap a missing record. The private constructor hands each non-null record to
 * Module.AddReference. Getters read the record's Wish fields straight through the pointer, while setters
 * and actions pass the pointer, often cast to WishRecordBase*, to native functions. Equality
 * compares the wrapped pointers, so two wrappers of one record are equal.
 */
using System;



namespace RenreVo
{
    /// <summary>
    /// A todo. Might be a project or a task; might be a routine of some sort.
    /// </summary>
    public partial class Wish
    {
        unsafe public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Most other members dereference mWishRecord without any check, so this is the guard to
        /// test before using them.
        /// </summary>
        unsafe public bool IsValid
        {
            get
            {
                return (null != mWishRecord);
            }
        }

        /// <summary>
        /// The Context of the Wish.
        /// </summary>
        unsafe public Context WishContext
        {
            get
            {
                // The record is passed as its base type, and Context.Wrap turns the native result
                // into a managed Context.
                return Context.Wrap(Module.WishGetContext((WishRecordBase*)mWishRecord));
            }
        }


        unsafe public int LevelsInSection()
        {
            return Module.WishSectionLevels(mWishRecord);
        }


        unsafe public int Level
        {
            get
            {
                return mWishRecord->Wish.mLevel;
            }
        }


        unsafe public bool IsToplevel
        {
            get
            {
                return Module.WishIsTopLevel(mWishRecord);
            }
        }

       
        unsafe public void ToggleWishDone(Context context)
        {
            Module.WishToggleDone(mWishRecord, context.Unwrap());
        }

        unsafe public void UpdateScheduledTime()
        {
            Module.WishUpdateScheduledTime((WishRecordBase*)mWishRecord);
        }

        unsafe public void ResetScheduledTime()
        {
            Module.WishClearScheduledTime(mWishRecord);
        }

        unsafe public bool IsCompletelyDone()
        {
            return Module.WishSectionIsDone(mWishRecord);
        }


        unsafe public double WishImportance
        {
            get
            {
                return mWishRecord->Wish.mWishImportance;
            }
            // Unlike the getter, which reads the field directly, the setter hands the new value to
            // native code instead of storing it in the record itself.
            set
            {
                Module.WishSetImportance((WishRecordBase*)mWishRecord, value);
            }
        }


        unsafe public bool WishIsDone
        {
            get
            {
                return mWishRecord->Wish.mWishIsDone;
            }
        }


        unsafe public int Hue
        {
            get
            {
                return mWishRecord->Wish.mHue;
            }
        }


        unsafe public double Effort
        {
            get
            {
                return mWishRecord->Wish.mEffort;
            }
            // As with WishImportance, the write goes through a native call while the read comes
            // straight from the field.
            set
            {
                Module.WishSetEffort((WishRecordBase*)mWishRecord, value);
            }
        }


        unsafe public double DesiredCredits
        {
            get
            {
                return mWishRecord->Wish.mDesiredCredits;
            }
        }


        unsafe public ScheduleType WishScheduleType
        {
            get
            {
                // The native int is cast without a check: 0 to 3 map to the named values, and any
                // other number gives an unnamed ScheduleType value.
                return (ScheduleType)mWishRecord->Wish.mWishScheduleType;
            }
        }


        unsafe public bool WishIsStaged
        {
            get
            {
                return mWishRecord->Wish.mWishIsStaged;
            }
            set
            {
                Module.WishSetStaged((WishRecordBase*)mWishRecord, value);
            }
        }


        unsafe public bool HasExistingChildren()
        {
            return Module.WishHasExistingChildren(mWishRecord);
        }


        unsafe public void Undelete()
        {
            Module.WishRestoreSection(mWishRecord);
        }


        unsafe public bool ExistsLocally()
        {
            // A zero mWasSpawned counts as local; any other value, such as 1, returns false.
            return mWishRecord->Wish.mWasSpawned == 0;
        }

        unsafe public bool Exists
        {
            get
            {
                // Only a zero result from the native call counts as existing.
                return Module.WishExistence(mWishRecord) == 0;
            }
        }


        unsafe public bool HasAnnotations()
        {
            return Module.WishHasAnnotations((WishRecordBase*)mWishRecord);
        }


        unsafe public void UpdateModificationStamp()
        {
            Module.WishUpdateModificationStamp((WishRecordBase*)mWishRecord);
        }


        #region Conversions between strongly-typed enums and ints

        /// <summary>
        /// The explicit values let casts in both directions match the native ints; for example,
        /// kDueDate is 3.
        /// </summary>
        public enum ScheduleType
        {
            kOnce = 0,
            kRoutinely = 1,
            kAccordingToDates = 2,
            kDueDate = 3,
            One = kOnce,
            Once = kOnce,
            Routine = kRoutinely,
            Routinely = kRoutinely,
            CompletionTime = kRoutinely,
            Linked = kAccordingToDates,
            ByCalendar = kAccordingToDates,
            Appointment = kAccordingToDates,
            Appointed = kDueDate,
            ByDueDate = kDueDate,
            DayCount = kDueDate
        };
        #endregion

        unsafe internal static Wish Wrap(global::Wish* wish)
        {
            // Reads the record pointer of the native Wish object; a null there means there is no
            // record, and the method returns null.
            WishRecord* wishRecordOffset = wish->mRecord;

            return (wishRecordOffset != null) ? (new Wish(wishRecordOffset)) : null;
        }

        unsafe internal static Wish Wrap(WishRecord* wish)
        {
            return (wish == null) ? null : (new Wish(wish));
        }

        /// <summary>
        /// Compares the wrapped native pointers, not managed instances, so two separate wrappers
        /// made from the same record count as equal.
        /// </summary>
        static unsafe public bool operator == (Wish lhs, Wish rhs)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return lhs.Unwrap() == rhs.Unwrap();
        }

        public static bool operator != (Wish lhs, Wish rhs)
        {
            return !(lhs == rhs);
        }

        unsafe internal WishRecord *Unwrap()
        {
            return mWishRecord;
        }

        /// <summary>
        /// This is the inverse of the cast in WishScheduleType, so a value round-trips unchanged.
        /// </summary>
        internal static int UnwrapScheduleType(ScheduleType schedule)
        {
            return (int)schedule;
        }

        #region Constructor
        unsafe private Wish(WishRecord *wish)
        {
            mWishRecord = wish;
            // A null pointer is stored without the native call, so only real records are ever
            // passed to Module.AddReference.
            if (mWishRecord != null)
            {
                Module.AddReference((RefcountedObject *)mWishRecord);
            }
        }

        public void __dtor()
        {
            // Suppressing finalization first and then calling Finalize directly means the
            // collector will not run it a second time for this object.
            System.GC.SuppressFinalize(this);
            Finalize();
        }
        #endregion

        /// <summary>
        /// The native record this wrapper reads and updates; the equality operators compare it, and
        /// several wrappers may hold the same one.
        /// </summary>
        unsafe private WishRecord *mWishRecord;
    }
}
