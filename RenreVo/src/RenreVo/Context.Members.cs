/*
 * What the program asks of a context beside the wrapper's own members: the selection, the places
 * in alphabetical order, the occurrences of the appointments a wish keeps, the purge settings, the
 * other versions a sync left of a record, and the sanity check.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RenreVo
{
    public partial class Context
    {
        public unsafe Wish SelectedWish
        {
            get
            {
                return Wish.Wrap((WishRecord*)ContextData.Of(mContext).mSelectedWish);
            }
        }

        public unsafe Place SelectedPlace
        {
            get
            {
                return Place.Wrap((PlaceRecord*)ContextData.Of(mContext).mSelectedPlace);
            }
        }

        public unsafe Appointment SelectedAppointment
        {
            get
            {
                return Appointment.Wrap((AppointmentRecord*)ContextData.Of(mContext).mSelectedAppointment);
            }
        }

        /// <summary>The start of the selected occurrence of the selected appointment.</summary>
        public unsafe DateTime EffectiveSelectedAppointmentTime
        {
            get
            {
                return ContextData.Of(mContext).mSelectedAppointmentTime;
            }
        }

        /// <summary>The time of day a new appointment starts at.</summary>
        public unsafe TimeSpan DefaultAppointmentStartTime
        {
            get
            {
                return ContextData.Of(mContext).mDefaultAppointmentStartTime;
            }
        }

        /// <summary>How long done tasks are kept before a purge removes them.</summary>
        public unsafe TimeSpan PurgeHorizon
        {
            get
            {
                return ContextData.Of(mContext).mPurgeHorizon;
            }
            set
            {
                ContextData.Of(mContext).mPurgeHorizon = value;
            }
        }

        /// <summary>The existing places, by name.</summary>
        public unsafe Place[] GetAlphabeticPlaces()
        {
            List<Place> places = new List<Place>();
            foreach (IntPtr p in ContextData.Of(mContext).mPlaces)
            {
                if (((PlaceRecord*)p)->mExistence == (int)RecordExistence.Exists)
                {
                    places.Add(Place.Wrap((PlaceRecord*)p));
                }
            }
            places.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
            return places.ToArray();
        }

        /// <summary>True when a sync left other versions of some wish to choose from.</summary>
        public unsafe bool HasWishAnnotations()
        {
            ContextData data = ContextData.Of(mContext);
            foreach (IntPtr wish in data.mWishes)
            {
                if (data.HasAnnotations(wish))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The next occurrence after time of the appointments that keep wish's schedule, and the
        /// appointment it belongs to; DateTime.MinValue when there is none.
        /// </summary>
        public unsafe DateTime NextOccurrence(Wish wish, DateTime time, ref Appointment appointment)
        {
            AppointmentRecord* record = null;
            DateTime next = NativeMethods.wish_next_occurrence(mContext, wish.Unwrap(), time, &record);
            appointment = Appointment.Wrap(record);
            return next;
        }

        /// <summary>The last occurrence before time of the appointments that keep wish's schedule.</summary>
        public unsafe DateTime PrevOccurrence(Wish wish, DateTime time, ref Appointment appointment)
        {
            AppointmentRecord* record = null;
            DateTime prev = NativeMethods.wish_prev_occurrence(mContext, wish.Unwrap(), time, &record);
            appointment = Appointment.Wrap(record);
            return prev;
        }

        /// <summary>Removes the done tasks older than the purge horizon; this cannot be undone.</summary>
        public unsafe void PurgeCompletedTasks()
        {
            NativeMethods.context_purge_completed_tasks(mContext);
        }

        /// <summary>The context identifiers of the versions a sync left of wish, its own included.</summary>
        public unsafe ArrayList FindAnnotations(Wish wish)
        {
            return NativeMethods.context_find_annotations(mContext, (IntPtr)wish.Unwrap());
        }

        public unsafe ArrayList FindAnnotations(Place place)
        {
            return NativeMethods.context_find_annotations(mContext, (IntPtr)place.Unwrap());
        }

        public unsafe ArrayList FindAnnotations(Appointment appointment)
        {
            return NativeMethods.context_find_annotations(mContext, (IntPtr)appointment.Unwrap());
        }

        /// <summary>The version of wish that came from the context contextID.</summary>
        public unsafe Wish FindAnnotation(Wish wish, ulong contextID)
        {
            return Wish.Wrap((WishRecord*)NativeMethods.context_find_annotation(mContext, (IntPtr)wish.Unwrap(), contextID));
        }

        public unsafe Place FindAnnotation(Place place, ulong contextID)
        {
            return Place.Wrap((PlaceRecord*)NativeMethods.context_find_annotation(mContext, (IntPtr)place.Unwrap(), contextID));
        }

        public unsafe Appointment FindAnnotation(Appointment appointment, ulong contextID)
        {
            return Appointment.Wrap((AppointmentRecord*)NativeMethods.context_find_annotation(mContext, (IntPtr)appointment.Unwrap(), contextID));
        }

        /// <summary>Forgets the other versions of wish once the user has chosen one.</summary>
        public unsafe void RemoveFromAnnotationIndex(Wish wish)
        {
            NativeMethods.context_remove_annotations(mContext, (IntPtr)wish.Unwrap());
        }

        public unsafe void RemoveFromAnnotationIndex(Place place)
        {
            NativeMethods.context_remove_annotations(mContext, (IntPtr)place.Unwrap());
        }

        public unsafe void RemoveFromAnnotationIndex(Appointment appointment)
        {
            NativeMethods.context_remove_annotations(mContext, (IntPtr)appointment.Unwrap());
        }

        public unsafe void SanityCheck(SanityChecker checker)
        {
            // checker.Unwrap() is evaluated before the native call, so a null checker throws
            // NullReferenceException on the managed side and Module.ContextSanityCheck is never reached.
            Module.ContextSanityCheck(mContext, checker.Unwrap());
        }
    }
}
