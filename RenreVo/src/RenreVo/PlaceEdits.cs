/*
 * What the place actions share: the native data of the context a place or action works on, and
 * the selection an action changes, kept so that its undo can select again what was selected
 * before (a wish, a place, an occurrence of an appointment, or nothing).
 */
using System;

namespace RenreVo
{
    internal static unsafe class PlaceEdits
    {
        internal static ContextData Data(Context context)
        {
            return ContextData.Of(context.Unwrap());
        }

        internal static ContextData Data(PlaceRecord* place)
        {
            return ContextData.Of(place->mContext);
        }

        /// <summary>The record a place stands for; null stands for Anywhere.</summary>
        internal static PlaceRecord* Record(Place place)
        {
            return (object)place == null ? null : place.Unwrap();
        }

        /// <summary>The selection of a context at one moment.</summary>
        internal sealed class Selection
        {
            private readonly IntPtr mWish;
            private readonly IntPtr mPlace;
            private readonly IntPtr mAppointment;
            private readonly DateTime mAppointmentTime;

            internal Selection(ContextData data)
            {
                mWish = data.mSelectedWish;
                mPlace = data.mSelectedPlace;
                mAppointment = data.mSelectedAppointment;
                mAppointmentTime = data.mSelectedAppointmentTime;
            }

            /// <summary>Selects again what was selected, telling the views.</summary>
            internal void Restore(ContextData data)
            {
                if (mWish != IntPtr.Zero)
                {
                    data.SelectWish((WishRecord*)mWish);
                }
                else if (mPlace != IntPtr.Zero)
                {
                    data.SelectPlace((PlaceRecord*)mPlace);
                }
                else if (mAppointment != IntPtr.Zero)
                {
                    data.SelectAppointment((AppointmentRecord*)mAppointment, mAppointmentTime, false);
                }
                else
                {
                    data.Deselect();
                }
            }
        }
    }
}
