/*
 * Derives straight from Action, not ModifyAppointmentAction: sets the notes of the selected
 * appointment, all its occurrences at once.
 */
using System;

namespace RenreVo 
{
    public class SetAppointmentNotesAction : Action
    {
        public SetAppointmentNotesAction(Context context, string notes)
        {
            mContext = context;
            mNotes = notes;
        }

        public override unsafe void Do()
        {
            // The edit is built only on the first Do; later calls reuse it, so a redo applies the
            // same after state instead of reading the appointment again.
            if (mEdit == null)
            {
                ContextData data = ContextData.Of(mContext.Unwrap());
                // With no appointment selected, Do does nothing and mEdit stays null, which Undo
                // treats as nothing to undo.
                if (data.mSelectedAppointment == IntPtr.Zero)
                {
                    return;
                }
                mEdit = new AppointmentEdit(data);
                // Only the notes of the after state are set here.
                mEdit.mAfter.mNotes = mNotes;
            }
            mEdit.Redo();
        }

        public override void Undo()
        {
            if (mEdit != null)
            {
                mEdit.Undo();
            }
        }

        private readonly Context mContext;
        private readonly string mNotes;
        private AppointmentEdit mEdit;
    }
}
