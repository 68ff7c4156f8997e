/*
 * Declares the event handler signatures. Most take the Wish, Place or Appointment concerned, and a
 * few take no arguments. Paired Changing/Changed, Deleting/Deleted and Renaming/Renamed delegates
 * fit one step each of the same change.
 */
using System;

namespace RenreVo {
public delegate void ChangedIncludedPlacesHandler( Place place);
public delegate void ChangedWishCreditsHandler( Wish wish);
public delegate void ChangedWishDoneHandler( Wish wish);
public delegate void ChangedActionQueueSerialNumberHandler();
public delegate void ChangedWishEffortHandler( Wish wish);
public delegate void ChangedWishGraphicAliasHandler( Wish wish);
public delegate void ChangedWishHueHandler( Wish wish);
public delegate void ChangedWishImportanceHandler( Wish wish);
public delegate void ChangedWishIsStagedHandler( Wish wish);
public delegate void ChangedWishLastDoneHandler( Wish wish);
public delegate void ChangedWishLeadTimeHandler( Wish wish);
public delegate void ChangedWishNameHandler( Wish wish);
public delegate void ChangedWishNotesHandler( Wish wish);
public delegate void ChangedDesiredCreditsHandler();
public delegate void ChangedPlaceNotesHandler( Place place);
public delegate void ChangedPlaceHoursHandler( Place place);
public delegate void ChangedWishPeriodHandler( Wish wish);
public delegate void ChangedWishPlaceHandler( Wish wish);
public delegate void ChangedWishScheduleHandler( Wish wish);

/// <summary>
/// The Changing and Changed section delegates share one signature, so one method can handle both;
/// each gets both the old and the new existence state.
/// </summary>
public delegate void ChangedWishSectionExistenceHandler( Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence);
public delegate void ChangingWishSectionExistenceHandler( Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence);

public delegate void CreatedAppointmentHandler( Appointment appt);
public delegate void CreatedPlaceHandler( Place newPlace);
public delegate void CursorChangedHandler();
public delegate void DeletingAppointmentHandler( Appointment appt);
public delegate void DeletedAppointmentHandler( Appointment appt);
/// <summary>
/// Both place-deletion delegates pass the replacement place along with the old one.
/// </summary>
public delegate void DeletingPlaceHandler( Place oldPlace, Place replacement);
public delegate void DeletedPlaceHandler( Place oldPlace, Place replacement);
/// <summary>
/// Deselection passes the appointment time as well, like selection, which also passes isReplica.
/// </summary>
public delegate void DeselectedAppointmentHandler( Appointment appt, DateTime apptTime);
public delegate void DeselectedPlaceHandler( Place place);
public delegate void DeselectedWishHandler( Wish wish);
public delegate void ImportedWishesHandler();
public delegate void MovedWishSectionHandler( Wish sectionHead);
public delegate void PurgedWishesHandler();
public delegate void RenamedPlaceHandler( Place place);
/// <summary>
/// Renaming handlers receive the new name as a separate argument beside the place or wish.
/// </summary>
public delegate void RenamingPlaceHandler( Place place, string newName);
public delegate void RenamingWishHandler( Wish wish, string newName);
public delegate void SelectedAppointmentHandler( Appointment appt, DateTime apptTime, Boolean isReplica);
public delegate void SelectedPlaceHandler( Place place);
public delegate void SelectedWishHandler( Wish wish);
}
