/*
 * A place's opening hours: a 336-bit mask of 42 bytes, seven days (0 is Sunday) of 48 half-hour
 * slots, held in a native Hours block that the object frees when it is collected. A new Hours is
 * open at all times, as a new place is; the bits are set, cleared and tested by the routines of
 * Module1.
 */
namespace RenreVo
{
    public unsafe partial class Hours
    {
        /// <summary>Hours open at all times.</summary>
        public Hours()
        {
            mHours = (global::Hours*)NativeHeap.New(42u);
            NativeMethods.hours_set_slot_range(mHours, 0, 6, 0, 47, true);
        }

        internal Hours(global::Hours* hours)
        {
            mHours = (global::Hours*)NativeHeap.New(42u);
            NativeMethods.hours_copy(mHours, hours);
        }

        public bool AlwaysOpen()
        {
            return NativeMethods.hours_is_fully_open(mHours);
        }

        public bool AlwaysClosed()
        {
            return NativeMethods.hours_is_fully_closed(mHours);
        }

        public bool AlwaysOpenOnDay(int day)
        {
            for (int slot = 0; slot < 48; slot++)
            {
                if (!IsOpenAt(day, slot))
                {
                    return false;
                }
            }
            return true;
        }

        public bool AlwaysClosedOnDay(int day)
        {
            for (int slot = 0; slot < 48; slot++)
            {
                if (IsOpenAt(day, slot))
                {
                    return false;
                }
            }
            return true;
        }

        public bool DaysHaveSameHours(int day, int otherDay)
        {
            for (int slot = 0; slot < 48; slot++)
            {
                if (IsOpenAt(day, slot) != IsOpenAt(otherDay, slot))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>True when the half-hour slot (0 to 47) of day (0 to 6) is open.</summary>
        public bool IsOpenAt(int day, int slot)
        {
            return NativeMethods.hours_is_slot_open(mHours, day, slot);
        }

        /// <summary>Opens or closes slots startSlot to endSlot, both included, on days startDay to endDay.</summary>
        public void SetSlots(int startDay, int endDay, int startSlot, int endSlot, bool open)
        {
            NativeMethods.hours_set_slot_range(mHours, startDay, endDay, startSlot, endSlot, open);
        }

        ~Hours()
        {
            NativeHeap.Delete(mHours);
        }

        internal global::Hours* Unwrap()
        {
            return mHours;
        }

        private global::Hours* mHours;
    }
}
