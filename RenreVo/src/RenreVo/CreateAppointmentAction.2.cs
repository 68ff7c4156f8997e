/*
 * Declares the managed action classes for appointments, places, selection, finding and
 * exchange-file insertion as partial classes over native action objects. Each wrapper hands its
 * native pointer to the Action base. Specific calls later recover it through Unwrap and cast it
 * back to the native subtype. Setters for individual appointment fields derive from
 * ModifyAppointmentAction. The repeat-last-time and notes setters derive directly from Action.
 */
using System.Runtime.InteropServices;

namespace RenreVo {
    public partial class SelectAppointmentAction : Action {
    }

    public partial class CreateAppointmentAction : Action {
    }

    public partial class CreateExceptionAppointmentAction : Action {
    }

    public partial class CreateSplitAppointmentAction : Action {
    }

    public partial class ModifyAppointmentAction : Action {
		/// <summary>
		/// The native pointer is upcast to global::Action so that the shared base wrapper can store
		/// it.
		/// </summary>
		public unsafe ModifyAppointmentAction(global::ModifyAppointmentAction* action) : base((global::Action*)action) {}
	    }

    public partial class SetAppointmentStartTimeAction : ModifyAppointmentAction {
    }

    public partial class SetAppointmentStartDateAction : ModifyAppointmentAction {
    }

    public partial class SetAppointmentIsSpecificTimeAction : ModifyAppointmentAction {
    }

    public partial class SetAppointmentDurationAction : ModifyAppointmentAction {
    }

    public partial class SetAppointmentRepeatTypeAction : ModifyAppointmentAction {
    }

    public partial class SetAppointmentFrequencyAction : ModifyAppointmentAction {
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool Update(Context context, uint frequency) {
	    // The uint is narrowed to ushort. In an unchecked context, 70000 becomes 4464. The context
	    // must be non-null because its native pointer is taken. The bool result comes from the
	    // native update.
	    return ((global::SetAppointmentFrequencyAction*)Unwrap())->update(context.Unwrap(), (ushort) frequency);
	}
    }

    public partial class SetAppointmentDaysOfWeekAction : ModifyAppointmentAction {
    }

    public partial class SetAppointmentWeekOfMonthAction : ModifyAppointmentAction {
    }

    public partial class SetAppointmentRepeatLastTimeAction : Action {
    }

    public partial class SetAppointmentNotesAction : Action {
    }
    public partial class DeleteAppointmentAction : ModifyAppointmentAction {
    }

    public partial class DeselectAction : Action {
    }
    public partial class InsertExchangeFileAction : Action {
	/// <summary>
	/// This is static, so a single handler is shared by every instance.
	/// </summary>
	unsafe private static WinExchangeFileErrorHandler *sErrorHandler;
    }

    public partial class FindAction : Action {
    }
}
