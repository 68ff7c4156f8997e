/*
 * The sanity check a document gets when it is opened and before it is saved. It looks for data
 * that is not self-consistent and tells the checker of each inconsistency; the checker's
 * RepairProblem answers whether to repair it, and the repair is made at once: a task whose level
 * jumps by more than one below the task before it (or is below 1) is brought up to the deepest
 * level it can have; a task at a place that no longer exists goes to Anywhere; a place stops
 * including a place that no longer exists; an event whose task the document does not hold is
 * deleted; a selection of a record that no longer exists is cleared. The views are told of what
 * changed.
 */
using System;
using System.Collections.Generic;

internal static unsafe partial class Module
{
    /// <summary>Checks the context and repairs each inconsistency the checker agrees to.</summary>
    internal static void ContextSanityCheck(Context* context, SanityChecker* checker)
    {
        RenreVo.SanityChecker managed = (RenreVo.SanityChecker)LBWindowsPlatform.String.Target(&((RenreVo.SanityCheckerProxy*)checker)->mChecker);
        ContextData data = ContextData.Of(context);
        bool changedOutline = false;

        managed.Stage("Tasks");
        int previousLevel = 0;
        foreach (IntPtr p in data.mWishes)
        {
            WishRecord* wish = (WishRecord*)p;
            int level = wish->Wish.mLevel;
            if ((level < 1 || level > previousLevel + 1)
                && managed.RepairProblem(string.Format("The task \"{0}\" is at level {1} below a task at level {2}.", WishRecord.Name(wish), level, previousLevel)))
            {
                wish->Wish.mLevel = Math.Max(1, Math.Min(level, previousLevel + 1));
                changedOutline = true;
            }
            previousLevel = wish->Wish.mLevel;
            PlaceRecord* place = wish->mPlace;
            if (WishRecord.Exists(wish) && place != null && !PlaceExists(data, place)
                && managed.RepairProblem(string.Format("The task \"{0}\" is at a place that no longer exists.", WishRecord.Name(wish))))
            {
                wish->mPlace = null;
                data.ChangedWish(wish, ContextData.WishChange.Place);
                changedOutline = true;
            }
        }

        managed.Stage("Places");
        foreach (IntPtr p in data.mPlaces)
        {
            PlaceRecord* place = (PlaceRecord*)p;
            List<IntPtr> included = PlaceRecord.Included(place);
            foreach (IntPtr other in included.ToArray())
            {
                if (!PlaceExists(data, (PlaceRecord*)other)
                    && managed.RepairProblem(string.Format("The place \"{0}\" includes a place that no longer exists.", PlaceRecord.Name(place))))
                {
                    included.Remove(other);
                    RenreVo.Place wrapper = RenreVo.Place.Wrap(place);
                    data.BroadcastPlace(c => c.broadcast_OnChangedIncludedPlaces(wrapper));
                    changedOutline = true;
                }
            }
        }

        managed.Stage("Events");
        foreach (IntPtr p in data.mAppointments)
        {
            AppointmentRecord* appointment = (AppointmentRecord*)p;
            if (appointment->mExistence == (int)RenreVo.RecordExistence.Exists
                && (appointment->mWish == null || !data.mWishes.Contains((IntPtr)appointment->mWish))
                && managed.RepairProblem("An event belongs to no task of the document."))
            {
                RenreVo.Appointment wrapper = RenreVo.Appointment.Wrap(appointment);
                data.BroadcastAppointment(c => c.broadcast_OnDeletingAppointment(wrapper));
                appointment->mExistence = (int)RenreVo.RecordExistence.Deleted;
                data.BroadcastAppointment(c => c.broadcast_OnDeletedAppointment(wrapper));
            }
        }

        managed.Stage("Selection");
        bool staleSelection = (data.mSelectedWish != IntPtr.Zero && !WishRecord.Exists((WishRecord*)data.mSelectedWish))
            || (data.mSelectedPlace != IntPtr.Zero && !PlaceExists(data, (PlaceRecord*)data.mSelectedPlace))
            || (data.mSelectedAppointment != IntPtr.Zero && ((AppointmentRecord*)data.mSelectedAppointment)->mExistence != (int)RenreVo.RecordExistence.Exists);
        if (staleSelection && managed.RepairProblem("The selection is of a record that no longer exists."))
        {
            data.Deselect();
        }

        if (changedOutline)
        {
            data.ChangedCursors();
        }
    }

    /// <summary>True for Anywhere, All Places, and a place of the context that exists.</summary>
    private static bool PlaceExists(ContextData data, PlaceRecord* place)
    {
        return place == PlaceRecord.sAnywhere || place == PlaceRecord.sAllPlaces
            || (data.mPlaces.Contains((IntPtr)place) && place->mExistence == (int)RenreVo.RecordExistence.Exists);
    }
}
