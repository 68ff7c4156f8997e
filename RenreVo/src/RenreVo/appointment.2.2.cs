namespace RenreVo {
public delegate void AppointmentDurationChangedHandler( Appointment appt);
public delegate void AppointmentNotesChangedHandler( Appointment appt);
public delegate void AppointmentScheduleChangedHandler( Appointment appt);
public delegate void AppointmentScheduleChangingHandler( Appointment appt);
public delegate void AppointmentStartTimeChangedHandler( Appointment appt);

public enum AppointmentModification {
	NeedToAskUser = 0,
	ModifyExisting = 1,		// Use existing appointment
	CreateException = 2,	// Base on new appointment
	Split = 3				// Terminate, then recreate repeating appointment
}
}
