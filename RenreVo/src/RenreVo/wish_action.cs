/*
 * Declares one action type for each wish edit, such as selecting, creating, renaming, scheduling,
 * archiving or deleting wishes. Each class derives from Action and adds no members of its own.
 */
using System;
using System.Runtime.CompilerServices;
using RenreVo;

namespace RenreVo {
	using SelectWishAction_t = global::SelectWishAction;

	/// <summary>
	/// Like every class here, it has only the members and constructors that it inherits from
	/// Action.
	/// </summary>
	public class SelectWishAction : Action {}

	public class NewWishAction : Action {}

	public class CheckBoxAction : Action {}

	public class DuplicateWishSectionAction : Action {}

	public class DeleteWishSectionAction : Action {}

	public class ArchiveWishSectionAction : Action {}

	public class SetWishNameAction : Action {}

	public class SetWishImportanceAction : Action {}

	public class SetWishPlaceAction : Action {}

	public class SetWishNotesAction : Action {}

	public class SetWishScheduleTypeAction : Action {}

	public class SetWishPeriodAction : Action {}

	public class SetWishLeadTimeAction : Action {}

	public class SetCreditIncrementAction : Action {}

	public class SetWishStagedAction : Action {}

	public class SetWishScheduledTimeAction : Action {}

	public class SetWishLastDoneAction : Action {}

	public class ResetDesiredCreditsAction : Action {}

	public class SetDesiredCreditsAction : Action {}

	/// <summary>
	/// Named for a task move rather than a wish edit, but built the same way as the classes above.
	/// </summary>
	public class MoveTaskAction : Action {}
}
