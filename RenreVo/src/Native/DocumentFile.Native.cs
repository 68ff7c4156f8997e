/*
 * The document file (.lbd). A document is one stored object (see Storage.Native.cs): a header slot
 * 'LBdc' with the format version, the context's settings 'CXda', each place 'PLAC', each task
 * 'WISH' in outline order and each event 'APPT', then the slots of the program's own (the window's
 * layout under 'CXUI', written by DesktopContext.WriteSlots), then the end code. Each record and
 * the settings are objects too, one slot a field, so a reader skips the fields it does not know
 * and keeps its defaults for the fields a file lacks. Records keep their identifiers; references
 * between them (a task's place, a place's included places, an event's task) are identifiers,
 * linked once every record is read. Deleted records are left out: they are kept in memory only
 * for undo. The versions of records a sync left to choose from (annotations) follow the records,
 * as records of the same kind ('ANWI', 'ANPL', 'ANAP') with two more fields: the identifier of
 * the record they are a version of and the context they came from. A file is written whole to a
 * temporary file beside the target and then renamed over it, so a failed save leaves the old file
 * as it was. Also the autosave file names, the slots of the to-do list's priority list and of the
 * outline's visibility.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>Reads and writes the document file of a desktop context.</summary>
internal static unsafe class DocumentFile
{
    /// <summary>The version written in the header; readers skip what they do not know of later ones.</summary>
    internal const uint kVersion = 1;

    /// <summary>
    /// Each constant is a four-character code packed by Code; the reader compares the code of every
    /// top-level slot against these, while the fields inside a record use codes given as strings to
    /// Field and matched through Name.
    /// </summary>
    internal static readonly uint kHeader = Code("LBdc");
    internal static readonly uint kContextData = Code("CXda");
    internal static readonly uint kPlace = Code("PLAC");
    internal static readonly uint kWish = Code("WISH");
    internal static readonly uint kAppointment = Code("APPT");
    /// <summary>
    /// The three annotation codes carry the same fields as their plain kinds plus 'ofid' and
    /// 'ofcx'; Write puts them only after every plain record, because the reader looks up 'ofid'
    /// among the records it has already read.
    /// </summary>
    internal static readonly uint kWishAnnotation = Code("ANWI");
    internal static readonly uint kPlaceAnnotation = Code("ANPL");
    internal static readonly uint kAppointmentAnnotation = Code("ANAP");

    /// <summary>The number of a four-character code, its first character the highest byte.</summary>
    internal static uint Code(string code)
    {
        // Packs the first four characters, one per byte, first character highest. For example "id
        // " gives 0x69, 0x64, 0x20, 0x20, that is 0x69642020. Characters after the fourth are
        // ignored, and a string shorter than four throws IndexOutOfRangeException.
        return ((uint)code[0] << 24) | ((uint)code[1] << 16) | ((uint)code[2] << 8) | code[3];
    }

    /// <summary>True for a record a document keeps: one that exists or is archived.</summary>
    internal static bool IsKept(int existence)
    {
        // Every other existence value, deleted or annotation among them, gives false, so Write and
        // WriteAnnotations leave such records out.
        return existence == (int)RenreVo.RecordExistence.Exists || existence == (int)RenreVo.RecordExistence.Archived;
    }

    // ------------------------------------------------------------------ writing

    /// <summary>The whole document as the bytes of a document file.</summary>
    internal static byte[] Write(Context* context, RenreVo.DesktopContext document)
    {
        // The whole document is built in memory before any file is touched, which is what lets
        // WriteSafely put it on disk all at once.
        MemoryStream memory = new MemoryStream();
        // The native writer wraps the memory stream and is freed in the finally block, so it is
        // released even when a record writer throws.
        DataOutputStream* output = DataOutputStream.New(memory);
        try
        {
            RenreVo.DataOutputStream stream = new RenreVo.DataOutputStream(output);
            // The header slot holds nothing but the version number.
            RenreVo.SlotWriter header = new RenreVo.SlotWriter(stream, kHeader);
            stream.WriteData(kVersion);
            header.Close();

            ContextData data = ContextData.Of(context);
            WriteContextData(stream, context, data);
            // Places go before tasks and tasks before events. The reader resolves an event's task
            // at once from the tasks already read, so an event written before its task would lose
            // the link.
            foreach (IntPtr p in data.mPlaces)
            {
                if (IsKept(((PlaceRecord*)p)->mExistence))
                {
                    WritePlace(stream, kPlace, (PlaceRecord*)p, null);
                }
            }
            // Holds the tasks actually written. Events and task annotations are written only for
            // these, so nothing in the file names a task that the file lacks.
            HashSet<IntPtr> written = new HashSet<IntPtr>();
            foreach (IntPtr p in data.mWishes)
            {
                if (IsKept(((WishRecord*)p)->mExistence))
                {
                    WriteWish(stream, kWish, (WishRecord*)p, null);
                    written.Add(p);
                }
            }
            foreach (IntPtr p in data.mAppointments)
            {
                AppointmentRecord* appointment = (AppointmentRecord*)p;
                // An event of a deleted task goes with its task.
                if (IsKept(appointment->mExistence) && (appointment->mWish == null || written.Contains((IntPtr)appointment->mWish)))
                {
                    WriteAppointment(stream, kAppointment, appointment, null);
                }
            }
            // Annotations follow all plain records, for the lookup order the reader needs.
            WriteAnnotations(stream, data, written);
            // Without a desktop document the file holds only the records, with no window layout or
            // other program slots.
            if (document != null)
            {
                document.CallWriteSlots(stream);
            }
            // The top-level end code, written after the last slot.
            stream.WriteData((uint)0);
        }
        finally
        {
            DataOutputStream.Delete(output);
        }
        return memory.ToArray();
    }

    /// <summary>
    /// Writes the settings as one slot of fields. Time spans and the creation time are stored as
    /// their tick counts and rebuilt from them by ReadContextData.
    /// </summary>
    private static void WriteContextData(RenreVo.DataOutputStream stream, Context* context, ContextData data)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, kContextData);
        Field(stream, "cxid", context->mContextID);
        Field(stream, "rbwt", context->mRebalanceWeight);
        Field(stream, "chlf", data.mCreditHalfLife.Ticks);
        Field(stream, "purg", data.mPurgeHorizon.Ticks);
        Field(stream, "crtm", data.mCreationTime.Ticks);
        Field(stream, "trwn", data.mLastTrialWarning.Ticks);
        Field(stream, "apst", data.mDefaultAppointmentStartTime.Ticks);
        Field(stream, "nxid", data.NextID);
        Field(stream, "stmp", data.ModificationStampCounter);
        // One 'rmtd' field per known remote context, holding its identifier and then its
        // description in the same slot. ReadContextData reads them back in that order.
        foreach (KeyValuePair<ulong, string> remote in data.mRemoteDescriptions)
        {
            RenreVo.SlotWriter field = new RenreVo.SlotWriter(stream, Code("rmtd"));
            stream.WriteData(remote.Key);
            stream.WriteData(remote.Value);
            field.Close();
        }
        // This end code closes the settings' fields inside their slot, before the slot itself is
        // closed.
        stream.WriteData((uint)0);
        slot.Close();
    }

    /// <summary>
    /// Writes the annotations of the records written: each as a record of its kind, with the
    /// record it is a version of and the context it came from.
    /// </summary>
    private static void WriteAnnotations(RenreVo.DataOutputStream stream, ContextData data, HashSet<IntPtr> writtenWishes)
    {
        // Each entry maps one record to the list of its versions.
        foreach (KeyValuePair<IntPtr, List<IntPtr>> entry in data.mAnnotations)
        {
            foreach (IntPtr annotation in entry.Value)
            {
                // The callback runs inside the record writer, after the record's own fields and
                // before its end code, so 'ofid' and 'ofcx' land inside the annotation's slot.
                System.Action<RenreVo.DataOutputStream> of = s =>
                {
                    Field(s, "ofid", RecordID(data, entry.Key));
                    Field(s, "ofcx", data.mAnnotationContexts[annotation]);
                };
                // The kind is chosen by the collection that holds the annotated record. Task
                // annotations need the task written; place and event annotations need the record
                // kept. An annotation whose record fits no branch is not written.
                if (writtenWishes.Contains(entry.Key))
                {
                    WriteWish(stream, kWishAnnotation, (WishRecord*)annotation, of);
                }
                else if (data.mPlaces.Contains(entry.Key) && IsKept(((PlaceRecord*)entry.Key)->mExistence))
                {
                    WritePlace(stream, kPlaceAnnotation, (PlaceRecord*)annotation, of);
                }
                else if (data.mAppointments.Contains(entry.Key) && IsKept(((AppointmentRecord*)entry.Key)->mExistence))
                {
                    WriteAppointment(stream, kAppointmentAnnotation, (AppointmentRecord*)annotation, of);
                }
            }
        }
    }

    /// <summary>The identifier of a wish, place or appointment record of data.</summary>
    private static ulong RecordID(ContextData data, IntPtr record)
    {
        // Tries tasks, then places, and treats anything else as an event. The only caller passes
        // keys of mAnnotations.
        if (data.mWishes.Contains(record))
        {
            return ((WishRecord*)record)->mID;
        }
        if (data.mPlaces.Contains(record))
        {
            return ((PlaceRecord*)record)->mID;
        }
        return ((AppointmentRecord*)record)->mID;
    }

    /// <summary>
    /// Writes one place as a slot of fields under code, which is 'PLAC' for a record or 'ANPL' for
    /// an annotation. more adds the annotation fields before the end code.
    /// </summary>
    private static void WritePlace(RenreVo.DataOutputStream stream, uint code, PlaceRecord* place, System.Action<RenreVo.DataOutputStream> more)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, code);
        Field(stream, "id  ", place->mID);
        Field(stream, "exst", place->mExistence);
        Field(stream, "stmp", place->mModificationStamp);
        Field(stream, "name", PlaceRecord.Name(place));
        Field(stream, "note", (string)LBWindowsPlatform.String.Target(&place->mNotes));
        // The included places are written as a count followed by their identifiers, the layout
        // ReadIDs reads back. They are linked only after every place is read.
        List<IntPtr> included = PlaceRecord.Included(place);
        RenreVo.SlotWriter field = new RenreVo.SlotWriter(stream, Code("incl"));
        stream.WriteData(included.Count);
        foreach (IntPtr p in included)
        {
            stream.WriteData(((PlaceRecord*)p)->mID);
        }
        field.Close();
        field = new RenreVo.SlotWriter(stream, Code("hour"));
        // Hours goes out as the raw bytes of the struct, so the struct's layout is itself the file
        // format. ReadPlace copies back at most sizeof(Hours) bytes.
        for (int i = 0; i < sizeof(Hours); i++)
        {
            stream.WriteData(((byte*)&place->mHours)[i]);
        }
        field.Close();
        if (more != null)
        {
            more(stream);
        }
        // The end code closing this record's fields.
        stream.WriteData((uint)0);
        slot.Close();
    }

    private static void WriteWish(RenreVo.DataOutputStream stream, uint code, WishRecord* wish, System.Action<RenreVo.DataOutputStream> more)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, code);
        Field(stream, "id  ", wish->mID);
        Field(stream, "exst", wish->mExistence);
        Field(stream, "stmp", wish->mModificationStamp);
        Field(stream, "name", WishRecord.Name(wish));
        Field(stream, "note", WishRecord.Notes(wish));
        // Completions are a count followed by one tick count for each completion time.
        List<DateTime> completions = WishRecord.Completions(wish);
        RenreVo.SlotWriter field = new RenreVo.SlotWriter(stream, Code("cmpl"));
        stream.WriteData(completions.Count);
        foreach (DateTime time in completions)
        {
            stream.WriteData(time.Ticks);
        }
        field.Close();
        // No 'plac' field is written for no place or for the shared anywhere place. On reading,
        // such a task keeps the place WishRecord.New gave it.
        if (wish->mPlace != null && wish->mPlace != PlaceRecord.sAnywhere)
        {
            Field(stream, "plac", wish->mPlace->mID);
        }
        Field(stream, "ldon", wish->mLastDone);
        Field(stream, "schd", wish->mScheduledTime);
        Field(stream, "perd", wish->mPeriod);
        Field(stream, "lead", wish->mLeadTime);
        Field(stream, "due ", wish->mDueDate);
        // The task's scheduling values live in the embedded Wish struct, and each is written under
        // its own code.
        Field(stream, "levl", wish->Wish.mLevel);
        Field(stream, "impo", wish->Wish.mWishImportance);
        Field(stream, "done", wish->Wish.mWishIsDone);
        Field(stream, "hue ", wish->Wish.mHue);
        Field(stream, "efrt", wish->Wish.mEffort);
        Field(stream, "dcrd", wish->Wish.mDesiredCredits);
        Field(stream, "styp", wish->Wish.mWishScheduleType);
        Field(stream, "stgd", wish->Wish.mWishIsStaged);
        Field(stream, "spwn", wish->Wish.mWasSpawned);
        Field(stream, "dflg", wish->Wish.mDueFlag);
        Field(stream, "pstp", wish->mPostponedUntil);
        if (more != null)
        {
            more(stream);
        }
        stream.WriteData((uint)0);
        slot.Close();
    }

    private static void WriteAppointment(RenreVo.DataOutputStream stream, uint code, AppointmentRecord* appointment, System.Action<RenreVo.DataOutputStream> more)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, code);
        Field(stream, "id  ", appointment->mID);
        Field(stream, "exst", appointment->mExistence);
        Field(stream, "stmp", appointment->mModificationStamp);
        // An event without a task gets no 'wish' field, and ReadAppointment then keeps the null
        // that AppointmentRecord.New was given.
        if (appointment->mWish != null)
        {
            Field(stream, "wish", appointment->mWish->mID);
        }
        Field(stream, "note", (string)LBWindowsPlatform.String.Target(&appointment->mNotes));
        Field(stream, "strt", appointment->mStartTime);
        Field(stream, "dura", appointment->mDuration);
        Field(stream, "rlst", appointment->mRepeatLastTime);
        // The narrow fields are widened to int so that the int overload writes them.
        // ReadAppointment reads an Int32 and narrows it back; for example, a frequency of 300 is
        // written as int 300 and comes back as (ushort)300.
        Field(stream, "spec", (int)appointment->mIsSpecificTime);
        Field(stream, "rtyp", appointment->mRepeatType);
        Field(stream, "freq", (int)appointment->mFrequency);
        Field(stream, "week", appointment->mWeek);
        Field(stream, "days", (int)appointment->mDaysOfWeek);
        // Exception dates are a count followed by one tick count for each date.
        List<DateTime> exceptions = AppointmentRecord.Exceptions(appointment);
        RenreVo.SlotWriter field = new RenreVo.SlotWriter(stream, Code("excp"));
        stream.WriteData(exceptions.Count);
        foreach (DateTime date in exceptions)
        {
            stream.WriteData(date.Ticks);
        }
        field.Close();
        if (more != null)
        {
            more(stream);
        }
        stream.WriteData((uint)0);
        slot.Close();
    }

    /// <summary>
    /// The overload is picked by the static type of value, and that type fixes how many bytes the
    /// slot holds. The reader must use the matching Read; for example, 'id  ' is passed a ulong
    /// here and read with ReadUInt64.
    /// </summary>
    private static void Field(RenreVo.DataOutputStream stream, string code, long value)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, Code(code));
        stream.WriteData(value);
        slot.Close();
    }

    private static void Field(RenreVo.DataOutputStream stream, string code, ulong value)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, Code(code));
        stream.WriteData(value);
        slot.Close();
    }

    private static void Field(RenreVo.DataOutputStream stream, string code, int value)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, Code(code));
        stream.WriteData(value);
        slot.Close();
    }

    private static void Field(RenreVo.DataOutputStream stream, string code, uint value)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, Code(code));
        stream.WriteData(value);
        slot.Close();
    }

    private static void Field(RenreVo.DataOutputStream stream, string code, double value)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, Code(code));
        stream.WriteData(value);
        slot.Close();
    }

    private static void Field(RenreVo.DataOutputStream stream, string code, bool value)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, Code(code));
        stream.WriteData(value);
        slot.Close();
    }

    /// <summary>
    /// A string field is written by DataOutputStream.WriteData and read back with ReadString.
    /// </summary>
    private static void Field(RenreVo.DataOutputStream stream, string code, string value)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(stream, Code(code));
        stream.WriteData(value);
        slot.Close();
    }

    // ------------------------------------------------------------------ reading

    /// <summary>
    /// Reads a document file into an empty context. A file that does not start with the header,
    /// or that is cut short, throws before the slots of the program's own are read further.
    /// </summary>
    internal static void Read(Context* context, RenreVo.DesktopContext document, string filename)
    {
        // The whole file is read into a read-only memory stream before parsing begins.
        MemoryStream memory = new MemoryStream(File.ReadAllBytes(filename), false);
        DataInputStream* input = DataInputStream.New(memory);
        try
        {
            RenreVo.DataInputStream stream = new RenreVo.DataInputStream(input);
            // A file shorter than 12 bytes, or one whose first code is not the header, is refused
            // before any slot is parsed.
            if (memory.Length < 12 || stream.ReadUInt32() != kHeader)
            {
                throw new InvalidDataException("It is not a Life Balance document.");
            }
            // Rewinds past the probed code, so that ReadSlots starts at the header slot itself.
            memory.Position = 0;
            ContextData data = ContextData.Of(context);
            // Identifier-to-record maps, one per kind. Only plain records enter them, and they
            // serve to resolve references and the 'ofid' of annotations.
            Dictionary<ulong, IntPtr> places = new Dictionary<ulong, IntPtr>();
            Dictionary<ulong, IntPtr> wishes = new Dictionary<ulong, IntPtr>();
            Dictionary<ulong, IntPtr> appointments = new Dictionary<ulong, IntPtr>();
            // Reference fix-ups that must wait until every place is read.
            List<System.Action> links = new List<System.Action>();
            DataInputStream.ReadSlots(input, (code, length) =>
            {
                // Nothing is read from the header slot; the version in it is not checked.
                if (code == kHeader)
                {
                }
                else if (code == kContextData)
                {
                    ReadContextData(input, stream, context, data);
                }
                else if (code == kPlace)
                {
                    // For a plain record, the Annotation is a throwaway, so any 'ofid' or 'ofcx'
                    // the record carries is discarded.
                    PlaceRecord* place = ReadPlace(input, stream, context, places, links, new Annotation());
                    data.UsedID(place->mID);
                    // If two places share an identifier, the later one replaces the earlier in the
                    // map, but both stay in mPlaces.
                    places[place->mID] = (IntPtr)place;
                    data.mPlaces.Add((IntPtr)place);
                }
                else if (code == kWish)
                {
                    WishRecord* wish = ReadWish(input, stream, context, places, links, new Annotation());
                    data.UsedID(wish->mID);
                    wishes[wish->mID] = (IntPtr)wish;
                    data.mWishes.Add((IntPtr)wish);
                }
                else if (code == kAppointment)
                {
                    AppointmentRecord* appointment = ReadAppointment(input, stream, context, wishes, links, new Annotation());
                    data.UsedID(appointment->mID);
                    appointments[appointment->mID] = (IntPtr)appointment;
                    data.mAppointments.Add((IntPtr)appointment);
                }
                else if (code == kWishAnnotation)
                {
                    Annotation annotation = new Annotation();
                    WishRecord* wish = ReadWish(input, stream, context, places, links, annotation);
                    // Existence is forced to IsAnnotation whatever 'exst' said, so IsKept never
                    // counts the version as a kept record.
                    wish->mExistence = (int)RenreVo.RecordExistence.IsAnnotation;
                    // The version is attached only if its 'ofid' names a task already read.
                    annotation.Add(data, wishes, (IntPtr)wish);
                }
                else if (code == kPlaceAnnotation)
                {
                    Annotation annotation = new Annotation();
                    PlaceRecord* place = ReadPlace(input, stream, context, places, links, annotation);
                    place->mExistence = (int)RenreVo.RecordExistence.IsAnnotation;
                    annotation.Add(data, places, (IntPtr)place);
                }
                else if (code == kAppointmentAnnotation)
                {
                    Annotation annotation = new Annotation();
                    AppointmentRecord* appointment = ReadAppointment(input, stream, context, wishes, links, annotation);
                    appointment->mExistence = (int)RenreVo.RecordExistence.IsAnnotation;
                    annotation.Add(data, appointments, (IntPtr)appointment);
                }
                else if (document != null)
                {
                    // Wishes and places are linked before the program's own slots, which may
                    // name them.
                    foreach (System.Action link in links)
                    {
                        link();
                    }
                    links.Clear();
                    // The desktop document reads the slot of the program's own.
                    document.CallReadSlot(stream, code, length);
                }
                // Returns true for every slot, known or not.
                return true;
            });
            // Links still pending after the last slot, or all of them when the file has no program
            // slots.
            foreach (System.Action link in links)
            {
                link();
            }
            // Called once, after every record, link and program slot is in place.
            data.ChangedCursors();
        }
        finally
        {
            // The native reader is freed even when reading throws, as it does for a wrong header
            // or a file that is cut short.
            DataInputStream.Delete(input);
        }
    }

    /// <summary>
    /// Reads the fields of the settings slot. Unknown names are skipped, and a field the file lacks
    /// keeps its current value.
    /// </summary>
    private static void ReadContextData(DataInputStream* input, RenreVo.DataInputStream stream, Context* context, ContextData data)
    {
        DataInputStream.ReadSlots(input, (code, length) =>
        {
            switch (Name(code))
            {
                case "cxid": context->mContextID = stream.ReadUInt64(); break;
                case "rbwt": context->mRebalanceWeight = stream.ReadDouble(); break;
                case "chlf": data.mCreditHalfLife = new TimeSpan(stream.ReadInt64()); break;
                case "purg": data.mPurgeHorizon = new TimeSpan(stream.ReadInt64()); break;
                // The creation time is rebuilt as UTC, while the other values become time spans.
                case "crtm": data.mCreationTime = new DateTime(stream.ReadInt64(), DateTimeKind.Utc); break;
                case "trwn": data.mLastTrialWarning = new TimeSpan(stream.ReadInt64()); break;
                case "apst": data.mDefaultAppointmentStartTime = new TimeSpan(stream.ReadInt64()); break;
                // Rebuilds the next identifier by marking the one before it as used. A stored 5
                // gives UsedID(4); a stored 0 or 1 gives UsedID(0), since Math.Max guards against
                // the ulong wrapping below zero.
                case "nxid": data.UsedID(Math.Max(stream.ReadUInt64(), 1) - 1); break;
                // The counter only ever rises. With a counter of 10 and a stored 7 it stays 10,
                // and with a stored 12 it becomes 12.
                case "stmp": data.ModificationStampCounter = Math.Max(data.ModificationStampCounter, stream.ReadUInt32()); break;
                // C# evaluates the indexer argument before the right side, so the identifier is
                // read before the description, matching the write order. With a repeated
                // identifier, the last description wins.
                case "rmtd": data.mRemoteDescriptions[stream.ReadUInt64()] = stream.ReadString(); break;
            }
            return true;
        });
    }

    private static PlaceRecord* ReadPlace(DataInputStream* input, RenreVo.DataInputStream stream, Context* context, Dictionary<ulong, IntPtr> places, List<System.Action> links, Annotation annotation)
    {
        // A blank place, whose fields the slots below overwrite one by one.
        PlaceRecord* place = PlaceRecord.New(context, 0, "");
        DataInputStream.ReadSlots(input, (code, length) =>
        {
            switch (Name(code))
            {
                case "id  ": place->mID = stream.ReadUInt64(); break;
                case "exst": place->mExistence = stream.ReadInt32(); break;
                case "stmp": place->mModificationStamp = stream.ReadUInt32(); break;
                case "name": SetString(&place->mName, stream.ReadString()); break;
                case "note": SetString(&place->mNotes, stream.ReadString()); break;
                case "incl":
                    // The link is deferred because a place may include a place written after it.
                    List<ulong> ids = ReadIDs(stream);
                    links.Add(() =>
                    {
                        foreach (ulong id in ids)
                        {
                            IntPtr included;
                            // Identifiers that name no place read are skipped.
                            if (places.TryGetValue(id, out included))
                            {
                                PlaceRecord.Included(place).Add(included);
                            }
                        }
                    });
                    break;
                case "hour":
                    // Copies at most sizeof(Hours) bytes and at most length bytes. A shorter field
                    // leaves the remaining bytes as PlaceRecord.New set them, and bytes beyond
                    // sizeof(Hours) are not read here.
                    for (int i = 0; i < sizeof(Hours) && i < length; i++)
                    {
                        ((byte*)&place->mHours)[i] = stream.ReadByte();
                    }
                    break;
                // 'ofid' and 'ofcx' matter only when an annotation is read.
                case "ofid": annotation.mRecord = stream.ReadUInt64(); break;
                case "ofcx": annotation.mContext = stream.ReadUInt64(); break;
            }
            return true;
        });
        return place;
    }

    private static WishRecord* ReadWish(DataInputStream* input, RenreVo.DataInputStream stream, Context* context, Dictionary<ulong, IntPtr> places, List<System.Action> links, Annotation annotation)
    {
        WishRecord* wish = WishRecord.New(context, "", 1);
        DataInputStream.ReadSlots(input, (code, length) =>
        {
            switch (Name(code))
            {
                case "id  ": wish->mID = stream.ReadUInt64(); break;
                case "exst": wish->mExistence = stream.ReadInt32(); break;
                case "stmp": wish->mModificationStamp = stream.ReadUInt32(); break;
                case "name": WishRecord.SetName(wish, stream.ReadString()); break;
                case "note": WishRecord.SetNotes(wish, stream.ReadString()); break;
                case "cmpl":
                    // Appends to the list the new task already holds.
                    List<DateTime> completions = WishRecord.Completions(wish);
                    int count = stream.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        // The ticks are rebuilt as a DateTime of kind Unspecified.
                        completions.Add(new DateTime(stream.ReadInt64()));
                    }
                    break;
                case "plac":
                    ulong placeID = stream.ReadUInt64();
                    // An identifier of no place read gives a null place, which differs from an
                    // absent 'plac', where the default is kept.
                    links.Add(() =>
                    {
                        IntPtr place;
                        wish->mPlace = places.TryGetValue(placeID, out place) ? (PlaceRecord*)place : null;
                    });
                    break;
                case "ldon": wish->mLastDone = stream.ReadInt64(); break;
                case "schd": wish->mScheduledTime = stream.ReadInt64(); break;
                case "perd": wish->mPeriod = stream.ReadInt64(); break;
                case "lead": wish->mLeadTime = stream.ReadInt64(); break;
                case "due ": wish->mDueDate = stream.ReadInt64(); break;
                case "levl": wish->Wish.mLevel = stream.ReadInt32(); break;
                case "impo": wish->Wish.mWishImportance = stream.ReadDouble(); break;
                case "done": wish->Wish.mWishIsDone = stream.ReadBoolean(); break;
                case "hue ": wish->Wish.mHue = stream.ReadInt32(); break;
                case "efrt": wish->Wish.mEffort = stream.ReadDouble(); break;
                case "dcrd": wish->Wish.mDesiredCredits = stream.ReadDouble(); break;
                case "styp": wish->Wish.mWishScheduleType = stream.ReadInt32(); break;
                case "stgd": wish->Wish.mWishIsStaged = stream.ReadBoolean(); break;
                case "spwn": wish->Wish.mWasSpawned = stream.ReadInt32(); break;
                case "dflg": wish->Wish.mDueFlag = stream.ReadInt32(); break;
                case "pstp": wish->mPostponedUntil = stream.ReadInt64(); break;
                case "ofid": annotation.mRecord = stream.ReadUInt64(); break;
                case "ofcx": annotation.mContext = stream.ReadUInt64(); break;
            }
            return true;
        });
        return wish;
    }

    private static AppointmentRecord* ReadAppointment(DataInputStream* input, RenreVo.DataInputStream stream, Context* context, Dictionary<ulong, IntPtr> wishes, List<System.Action> links, Annotation annotation)
    {
        // Existence is set to Exists first, so an event without 'exst' counts as kept.
        AppointmentRecord* appointment = AppointmentRecord.New(context, null, DateTime.MinValue, false);
        appointment->mExistence = (int)RenreVo.RecordExistence.Exists;
        DataInputStream.ReadSlots(input, (code, length) =>
        {
            switch (Name(code))
            {
                case "id  ": appointment->mID = stream.ReadUInt64(); break;
                case "exst": appointment->mExistence = stream.ReadInt32(); break;
                case "stmp": appointment->mModificationStamp = stream.ReadUInt32(); break;
                case "wish":
                    ulong wishID = stream.ReadUInt64();
                    IntPtr wish;
                    // Resolved at once from the tasks read so far, since tasks precede events in
                    // the file. An unknown identifier gives null.
                    appointment->mWish = wishes.TryGetValue(wishID, out wish) ? (WishRecord*)wish : null;
                    break;
                case "note": SetString(&appointment->mNotes, stream.ReadString()); break;
                case "strt": appointment->mStartTime = stream.ReadInt64(); break;
                case "dura": appointment->mDuration = stream.ReadInt64(); break;
                case "rlst": appointment->mRepeatLastTime = stream.ReadInt64(); break;
                // The casts reverse the writer's widening. Out-of-range values wrap; for example,
                // (byte)300 is 44.
                case "spec": appointment->mIsSpecificTime = (byte)stream.ReadInt32(); break;
                case "rtyp": appointment->mRepeatType = stream.ReadInt32(); break;
                case "freq": appointment->mFrequency = (ushort)stream.ReadInt32(); break;
                case "week": appointment->mWeek = stream.ReadInt32(); break;
                case "days": appointment->mDaysOfWeek = (byte)stream.ReadInt32(); break;
                case "ofid": annotation.mRecord = stream.ReadUInt64(); break;
                case "ofcx": annotation.mContext = stream.ReadUInt64(); break;
                case "excp":
                    List<DateTime> exceptions = AppointmentRecord.Exceptions(appointment);
                    int count = stream.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        exceptions.Add(new DateTime(stream.ReadInt64()));
                    }
                    break;
            }
            return true;
        });
        return appointment;
    }

    /// <summary>What an annotation read says it is a version of: a record's identifier and the context it came from.</summary>
    private sealed class Annotation
    {
        /// <summary>
        /// Remains 0 when the slot has no 'ofid'.
        /// </summary>
        internal ulong mRecord;
        internal ulong mContext;

        /// <summary>Records annotation as a version of the record read with its identifier; one of no such record is dropped.</summary>
        internal void Add(ContextData data, Dictionary<ulong, IntPtr> records, IntPtr annotation)
        {
            IntPtr record;
            // A version whose record was not read is dropped, since nothing attaches it.
            if (records.TryGetValue(mRecord, out record))
            {
                data.AddAnnotation(record, annotation, mContext);
            }
        }
    }

    /// <summary>A count and that many identifiers.</summary>
    internal static List<ulong> ReadIDs(RenreVo.DataInputStream stream)
    {
        List<ulong> ids = new List<ulong>();
        // A count of zero or less yields an empty list, because the loop does not run.
        int count = stream.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            ids.Add(stream.ReadUInt64());
        }
        return ids;
    }

    /// <summary>The four characters of a code.</summary>
    private static string Name(uint code)
    {
        // The inverse of Code: 0x69642020 gives "id  ". The case labels must match all four
        // characters, trailing spaces included.
        return new string(new char[] { (char)(code >> 24), (char)((code >> 16) & 0xFF), (char)((code >> 8) & 0xFF), (char)(code & 0xFF) });
    }

    /// <summary>Puts a new string in a handle slot that holds one.</summary>
    internal static void SetString(LBWindowsPlatform.String* slot, string value)
    {
        // The old handle is released before the new string is assigned.
        LBWindowsPlatform.String.ReleaseHandle(slot);
        LBWindowsPlatform.String.Assign(slot, value);
    }

    // ------------------------------------------------------------------ files

    /// <summary>
    /// Writes bytes to a temporary file beside filename and then renames it over filename, so the
    /// file is either the old one or the new one whole.
    /// </summary>
    internal static void WriteSafely(string filename, byte[] bytes)
    {
        // The temporary file sits in the same folder as the target, named after it with ".saving"
        // added.
        string temporary = filename + ".saving";
        try
        {
            File.WriteAllBytes(temporary, bytes);
            // File.Replace needs an existing destination, so the first save of a new file is a
            // move instead.
            if (File.Exists(filename))
            {
                // A null backup name means no copy of the old file is kept.
                File.Replace(temporary, filename, null);
            }
            else
            {
                File.Move(temporary, filename);
            }
        }
        catch
        {
            // Removes the partial temporary file, then rethrows the original exception.
            if (File.Exists(temporary))
            {
                File.Delete(temporary);
            }
            throw;
        }
    }

    /// <summary>
    /// Serialises callers within this process; the CreateNew below covers other processes.
    /// </summary>
    private static readonly object sAutoSaveLock = new object();

    /// <summary>
    /// A new file in the autosave folder beside the user's preferences, named after the document
    /// ("Untitled" while it has no file) and numbered; the file is made empty at once, so no other
    /// window gets the same name.
    /// </summary>
    internal static string NewAutoSaveFilename(string documentPath)
    {
        // CreateDirectory does nothing when the folder already exists.
        string folder = Path.Combine(Path.GetDirectoryName(RenreVo.LBUserPreferences.PathName), "AutoSave");
        Directory.CreateDirectory(folder);
        // For example, a document "Plan.lbd" gives "Plan autosave 1.lbd", then "Plan autosave
        // 2.lbd" when that name is taken.
        string name = string.IsNullOrEmpty(documentPath) ? "Untitled" : Path.GetFileNameWithoutExtension(documentPath);
        lock (sAutoSaveLock)
        {
            for (int n = 1; ; n++)
            {
                string path = Path.Combine(folder, name + " autosave " + n + ".lbd");
                if (File.Exists(path))
                {
                    continue;
                }
                try
                {
                    // CreateNew fails if the file exists, so creating it claims the name even
                    // against a process that made it since the Exists check.
                    new FileStream(path, FileMode.CreateNew).Close();
                    return path;
                }
                catch (IOException)
                {
                    // If the file now exists, the loop moves on to the next number; any other
                    // IOException is rethrown.
                    if (!File.Exists(path))
                    {
                        throw;
                    }
                }
            }
        }
    }
}

internal sealed unsafe partial class ContextData
{
    /// <summary>The identifier the next new record gets.</summary>
    internal ulong NextID
    {
        get { return mNextID; }
    }

    /// <summary>The last modification stamp given out.</summary>
    internal uint ModificationStampCounter
    {
        get { return mModificationStamp; }
        set { mModificationStamp = value; }
    }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>Saves the document to filename.</summary>
    internal static void desktop_context_save(Context* context, RenreVo.DesktopContext document, string filename)
    {
        // The bytes are built in full first, so an error while writing the records leaves the file
        // untouched.
        DocumentFile.WriteSafely(filename, DocumentFile.Write(context, document));
    }

    /// <summary>Reads the document file filename into the empty context.</summary>
    internal static void desktop_context_read(Context* context, RenreVo.DesktopContext document, string filename)
    {
        DocumentFile.Read(context, document, filename);
    }

    /// <summary>Saves a copy of the document to filename through a temporary file renamed over it.</summary>
    internal static void desktop_context_save_safely(Context* context, RenreVo.DesktopContext document, string filename)
    {
        // Takes the same path as desktop_context_save: Write, then WriteSafely.
        DocumentFile.WriteSafely(filename, DocumentFile.Write(context, document));
    }

    /// <summary>A new autosave file name for the document at documentPath, or for an untitled one when null.</summary>
    internal static string desktop_context_autosave_filename(string documentPath)
    {
        return DocumentFile.NewAutoSaveFilename(documentPath);
    }

    /// <summary>How the user knows another copy of the document the document was synchronized with.</summary>
    internal static string desktop_context_remote_description(Context* context, ulong contextID)
    {
        // The descriptions come from the 'rmtd' fields that ReadContextData stores.
        return ContextData.Of(context).RemoteDescription(contextID);
    }

    /// <summary>Writes the priority list as one slot 'TDpr': the count and the tasks' identifiers in order.</summary>
    internal static void priority_list_write_slots(PriorityList* list, DataOutputStream* stream)
    {
        RenreVo.DataOutputStream writer = new RenreVo.DataOutputStream(stream);
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(writer, RenreVo.StorageCode.UIToDoPriorities);
        // The tasks are written by identifier, in priority order.
        List<IntPtr> order = PriorityList.Order(list);
        writer.WriteData(order.Count);
        foreach (IntPtr p in order)
        {
            writer.WriteData(((WishRecord*)p)->mID);
        }
        slot.Close();
    }

    /// <summary>Reads the priority list's slot: the tasks named that the document holds, in order.</summary>
    internal static bool priority_list_read_slot(PriorityList* list, DataInputStream* stream, uint code, uint length)
    {
        // Any other code returns false without reading anything.
        if (code != RenreVo.StorageCode.UIToDoPriorities)
        {
            return false;
        }
        // The map is built from every task the document read.
        Dictionary<ulong, IntPtr> byID = new Dictionary<ulong, IntPtr>();
        foreach (IntPtr p in ContextData.Of(list->mContext).mWishes)
        {
            byID[((WishRecord*)p)->mID] = p;
        }
        List<IntPtr> order = PriorityList.Order(list);
        // The old order is cleared first. Identifiers of tasks the document lacks are dropped, the
        // file's order is kept, and a repeated identifier is added twice.
        order.Clear();
        foreach (ulong id in DocumentFile.ReadIDs(new RenreVo.DataInputStream(stream)))
        {
            IntPtr wish;
            if (byID.TryGetValue(id, out wish))
            {
                order.Add(wish);
            }
        }
        ContextData.Of(list->mContext).ChangedCursors();
        return true;
    }

    /// <summary>Writes the outline's visibility as one slot 'OLwv': the count and the collapsed tasks' identifiers.</summary>
    internal static void wish_visibility_write_slots(WishVisibility* visibility, DataOutputStream* stream)
    {
        RenreVo.DataOutputStream writer = new RenreVo.DataOutputStream(stream);
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(writer, RenreVo.StorageCode.UIOutlineWishVisiblity);
        // A HashSet gives no fixed order, which is fine because the reader puts the identifiers
        // back into a set.
        HashSet<ulong> collapsed = WishVisibility.Collapsed(visibility);
        writer.WriteData(collapsed.Count);
        foreach (ulong id in collapsed)
        {
            writer.WriteData(id);
        }
        slot.Close();
    }

    /// <summary>Reads the visibility's slot: exactly the tasks named are collapsed.</summary>
    internal static bool wish_visibility_read_slot(WishVisibility* visibility, DataInputStream* stream, uint code, uint length)
    {
        if (code != RenreVo.StorageCode.UIOutlineWishVisiblity)
        {
            return false;
        }
        HashSet<ulong> collapsed = WishVisibility.Collapsed(visibility);
        collapsed.Clear();
        // The identifiers are kept as read, even ones no task has, and duplicates collapse into
        // one.
        collapsed.UnionWith(DocumentFile.ReadIDs(new RenreVo.DataInputStream(stream)));
        ContextData.Of(visibility->mContext).ChangedCursors();
        return true;
    }
}
