namespace RenreVo {
    public partial class SelectPlaceAction : Action {
    }

    public partial class NewPlaceAction : Action {
    }
    public partial class SetIncludedPlaceAction : Action {
    }

    public partial class DuplicatePlaceAction : Action {
    }

    public partial class DeletePlaceAction : Action {
    }

    public partial class SetPlaceHoursAction : Action {
    }

    public partial class SetPlaceNameAction : Action {
    }

    public partial class SetPlaceNotesAction : Action {
    }
}
