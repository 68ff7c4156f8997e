/*
 * The changes the outline's actions make to a context's wish tree, each told to the views through
 * the context's wish events: a wish is renamed or its notes change; a section moves (up or down
 * past a sibling, in under the sibling before it, out after its parent, or dragged anywhere),
 * taking its subtasks with it; a new wish or a copy of a section comes into the outline. A move
 * takes the section's records out of the list and puts them back at an index of the list without
 * them, so putting them back at the index they had undoes the move exactly. Records that are
 * deleted or archived stay where they are and move only with the section that holds them.
 * The search of the document (Find) goes through the wishes' names and notes in outline order,
 * then the notes of the places by name and of the events by start; the context remembers where
 * the last search stopped, for Find Again.
 */
using System;
using System.Collections.Generic;

internal unsafe partial struct WishRecord
{
    /// <summary>
    /// A copy of record in the same context with a new identifier: the same text, importance,
    /// effort, place and schedule, not done and with no completions.
    /// </summary>
    internal static WishRecord* Copy(WishRecord* record)
    {
        WishRecord* copy = New(record->mContext, Name(record), record->Wish.mLevel);
        copy->Wish.mWishImportance = record->Wish.mWishImportance;
        copy->Wish.mHue = record->Wish.mHue;
        copy->Wish.mEffort = record->Wish.mEffort;
        copy->Wish.mDesiredCredits = record->Wish.mDesiredCredits;
        copy->Wish.mWishScheduleType = record->Wish.mWishScheduleType;
        copy->Wish.mWishIsStaged = record->Wish.mWishIsStaged;
        copy->mPlace = record->mPlace;
        copy->mScheduledTime = record->mScheduledTime;
        copy->mPeriod = record->mPeriod;
        copy->mLeadTime = record->mLeadTime;
        copy->mDueDate = record->mDueDate;
        SetNotes(copy, Notes(record));
        return copy;
    }
}

internal sealed unsafe partial class ContextData
{
    /// <summary>The record, field and start of the text the last search found; Find Again goes on after it.</summary>
    internal IntPtr mFoundRecord;
    internal LifeBalancePrefs.FieldType mFoundField;
    internal int mFoundStart;

    // ------------------------------------------------------------------ text

    /// <summary>Renames a wish and tells the views.</summary>
    internal void SetWishName(WishRecord* record, string name)
    {
        RenreVo.Wish wish = RenreVo.Wish.Wrap(record);
        BroadcastWish(c => c.broadcast_OnRenamingWish(wish, name));
        WishRecord.SetName(record, name);
        record->mModificationStamp = NewModificationStamp();
        ChangedWish(record, WishChange.Name);
    }

    /// <summary>Sets a wish's notes and tells the views.</summary>
    internal void SetWishNotes(WishRecord* record, string notes)
    {
        WishRecord.SetNotes(record, notes);
        record->mModificationStamp = NewModificationStamp();
        ChangedWish(record, WishChange.Notes);
    }

    // ------------------------------------------------------------------ siblings

    /// <summary>
    /// The existing wish before record with its parent, or null: going back, deeper records belong
    /// to earlier siblings and a shallower one is the parent.
    /// </summary>
    internal WishRecord* PreviousSibling(WishRecord* record)
    {
        int level = record->Wish.mLevel;
        for (int i = IndexOf(record) - 1; i >= 0; i--)
        {
            WishRecord* w = (WishRecord*)mWishes[i];
            if (w->Wish.mLevel < level)
            {
                return null;
            }
            if (w->Wish.mLevel == level && WishRecord.Exists(w))
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>The existing wish after record's section with its parent, or null.</summary>
    internal WishRecord* NextSibling(WishRecord* record)
    {
        int level = record->Wish.mLevel;
        for (int i = SectionEnd(IndexOf(record)); i < mWishes.Count; i++)
        {
            WishRecord* w = (WishRecord*)mWishes[i];
            if (w->Wish.mLevel < level)
            {
                return null;
            }
            if (w->Wish.mLevel == level && WishRecord.Exists(w))
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>The deepest level of an existing wish in record's section.</summary>
    internal int DeepestLevel(WishRecord* record)
    {
        return record->Wish.mLevel + Module.WishSectionLevels(record) - 1;
    }

    // ------------------------------------------------------------------ moves

    /// <summary>
    /// Moves record's section to index, counted in the list without the section, at level (its
    /// records keep their depth below it), and tells the cursors and the views.
    /// </summary>
    internal void MoveSection(WishRecord* record, int index, int level)
    {
        List<IntPtr> section = RemoveSection(record);
        int shift = level - record->Wish.mLevel;
        uint stamp = NewModificationStamp();
        foreach (IntPtr p in section)
        {
            ((WishRecord*)p)->Wish.mLevel += shift;
            ((WishRecord*)p)->mModificationStamp = stamp;
        }
        mWishes.InsertRange(index, section);
        ChangedCursors();
        RenreVo.Wish wish = RenreVo.Wish.Wrap(record);
        BroadcastWish(c => c.broadcast_OnMovedWishSection(wish));
    }

    /// <summary>
    /// The index, in the list without record's section, right after prev (null: the top); prev
    /// lies outside the section.
    /// </summary>
    internal int IndexAfter(WishRecord* record, WishRecord* prev)
    {
        if (prev == null)
        {
            return 0;
        }
        int index = IndexOf(prev) + 1;
        return index > IndexOf(record) ? index - Section(record).Count : index;
    }

    // ------------------------------------------------------------------ new wishes

    /// <summary>
    /// Puts records that do not exist yet into the outline at index and brings the first one's
    /// section into existence, which tells the views of a created section.
    /// </summary>
    internal void InsertNewSection(int index, List<IntPtr> records)
    {
        foreach (IntPtr p in records)
        {
            ((WishRecord*)p)->mExistence = (int)RenreVo.RecordExistence.DoesNotExist;
        }
        mWishes.InsertRange(index, records);
        SetSectionExistence((WishRecord*)records[0], RenreVo.RecordExistence.Exists);
    }

    /// <summary>The existing records of record's section copied, in order, to follow the section.</summary>
    internal List<IntPtr> CopySection(WishRecord* record)
    {
        List<IntPtr> copies = new List<IntPtr>();
        foreach (IntPtr p in Section(record))
        {
            if (WishRecord.Exists((WishRecord*)p))
            {
                copies.Add((IntPtr)WishRecord.Copy((WishRecord*)p));
            }
        }
        return copies;
    }

    // ------------------------------------------------------------------ find

    /// <summary>One text field that Find searches.</summary>
    internal struct FindField
    {
        internal IntPtr mRecord;
        internal int mKind;
        internal LifeBalancePrefs.FieldType mField;
        internal string mText;
    }

    internal const int kFindWish = 0;
    internal const int kFindPlace = 1;
    internal const int kFindAppointment = 2;

    /// <summary>
    /// The fields Find searches, in order: each existing wish's name and notes in outline order,
    /// then the notes of the places by name, then the notes of the events by start.
    /// </summary>
    internal List<FindField> FindFields()
    {
        List<FindField> fields = new List<FindField>();
        foreach (IntPtr p in ExistingWishes())
        {
            fields.Add(NewFindField(p, kFindWish, LifeBalancePrefs.FieldType.kDescriptionField, WishRecord.Name((WishRecord*)p)));
            fields.Add(NewFindField(p, kFindWish, LifeBalancePrefs.FieldType.kNotesField, WishRecord.Notes((WishRecord*)p)));
        }
        List<IntPtr> places = new List<IntPtr>();
        foreach (IntPtr p in mPlaces)
        {
            if (((PlaceRecord*)p)->mExistence == (int)RenreVo.RecordExistence.Exists)
            {
                places.Add(p);
            }
        }
        places.Sort((a, b) => string.Compare(PlaceRecord.Name((PlaceRecord*)a), PlaceRecord.Name((PlaceRecord*)b), StringComparison.CurrentCultureIgnoreCase));
        foreach (IntPtr p in places)
        {
            fields.Add(NewFindField(p, kFindPlace, LifeBalancePrefs.FieldType.kNotesField, (string)LBWindowsPlatform.String.Target(&((PlaceRecord*)p)->mNotes)));
        }
        List<IntPtr> appointments = new List<IntPtr>();
        foreach (IntPtr p in mAppointments)
        {
            AppointmentRecord* a = (AppointmentRecord*)p;
            if (AppointmentRecord.Exists(a) && (a->mWish == null || WishRecord.Exists(a->mWish)))
            {
                appointments.Add(p);
            }
        }
        appointments.Sort((a, b) => ((AppointmentRecord*)a)->mStartTime.CompareTo(((AppointmentRecord*)b)->mStartTime));
        foreach (IntPtr p in appointments)
        {
            fields.Add(NewFindField(p, kFindAppointment, LifeBalancePrefs.FieldType.kNotesField, (string)LBWindowsPlatform.String.Target(&((AppointmentRecord*)p)->mNotes)));
        }
        return fields;
    }

    private static FindField NewFindField(IntPtr record, int kind, LifeBalancePrefs.FieldType field, string text)
    {
        FindField f;
        f.mRecord = record;
        f.mKind = kind;
        f.mField = field;
        f.mText = text ?? "";
        return f;
    }

    /// <summary>The record selected now, whatever its kind, or zero.</summary>
    internal IntPtr SelectedRecord()
    {
        if (mSelectedWish != IntPtr.Zero)
        {
            return mSelectedWish;
        }
        return mSelectedPlace != IntPtr.Zero ? mSelectedPlace : mSelectedAppointment;
    }

    /// <summary>
    /// Selects the record of field with the found text marked as the selected field, so that the
    /// views show the field and the text; the mark is cleared once they have been told.
    /// </summary>
    internal void SelectFound(FindField field, int start, int length)
    {
        mContext->mSelectedField = field.mField;
        mContext->mSelectedFieldStart = start;
        mContext->mSelectedFieldLength = length;
        try
        {
            switch (field.mKind)
            {
                case kFindWish:
                    SelectWish((WishRecord*)field.mRecord);
                    break;
                case kFindPlace:
                    SelectPlace((PlaceRecord*)field.mRecord);
                    break;
                default:
                    AppointmentRecord* appointment = (AppointmentRecord*)field.mRecord;
                    SelectAppointment(appointment, new DateTime(appointment->mStartTime), false);
                    break;
            }
        }
        finally
        {
            mContext->mSelectedField = LifeBalancePrefs.FieldType.kNoField;
            mContext->mSelectedFieldStart = 0;
            mContext->mSelectedFieldLength = 0;
        }
    }
}
