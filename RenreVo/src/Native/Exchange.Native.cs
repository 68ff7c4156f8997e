/*
 * The exchange file (.lbe): the program's XML interchange of tasks, places and events. The root
 * element <life-balance-exchange> holds one <place> per place, one <task> per task in outline order
 * and one <event> per event, each with its fields as attributes and its notes (and lists: a
 * place's included places, a task's completions, an event's exceptions) as child elements. Times
 * are XML date-times, spans XML durations, and identifiers are the file's own: a task names its
 * place, an event its task, a place the places it includes, by the id of their element. Times and
 * spans left at zero are left out.
 *
 * Writing takes the existing records of the whole document, or of the selected task's section
 * with its levels counted from that task, the places those tasks use (and the places those
 * include) and the events of those tasks. Reading makes new records for a context without adding
 * them: tasks get levels that never jump by more than one, and a place named as one the context
 * has already stands for that place. A file that is not an exchange file, or that names a record
 * it lacks or holds a value that is not one, throws before anything is added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

/// <summary>Reads and writes exchange files.</summary>
internal static unsafe class ExchangeFile
{
    internal const string kRoot = "life-balance-exchange";

    /// <summary>The records read from an exchange file, made for a context but not yet part of it.</summary>
    internal sealed class Content
    {
        /// <summary>The places the file adds (places it shares with the context by name are not here).</summary>
        internal readonly List<IntPtr> mPlaces = new List<IntPtr>();
        internal readonly List<IntPtr> mWishes = new List<IntPtr>();
        internal readonly List<IntPtr> mAppointments = new List<IntPtr>();

        /// <summary>True once the records have joined the context's lists.</summary>
        internal bool mAdded;
    }

    // ------------------------------------------------------------------ writing

    /// <summary>Writes the whole document, or only the selected task's section unless whole is set, to filename.</summary>
    internal static void Write(Context* context, string filename, bool whole)
    {
        ContextData data = ContextData.Of(context);
        List<IntPtr> wishes = new List<IntPtr>();
        int levelBase = 0;
        if (!whole && data.mSelectedWish != IntPtr.Zero)
        {
            WishRecord* head = (WishRecord*)data.mSelectedWish;
            wishes = data.Section(head);
            levelBase = head->Wish.mLevel - 1;
        }
        else
        {
            wishes = data.mWishes;
            whole = true;
        }
        wishes = wishes.FindAll(p => WishRecord.Exists((WishRecord*)p));

        List<IntPtr> places = new List<IntPtr>();
        foreach (IntPtr p in data.mPlaces)
        {
            PlaceRecord* place = (PlaceRecord*)p;
            if (place->mExistence != (int)RenreVo.RecordExistence.Exists)
            {
                continue;
            }
            bool used = whole || wishes.Exists(w => ((WishRecord*)w)->mPlace != null && PlaceRecord.Includes(((WishRecord*)w)->mPlace, place));
            if (used)
            {
                places.Add(p);
            }
        }

        XElement root = new XElement(kRoot, new XAttribute("version", 1));
        foreach (IntPtr p in places)
        {
            PlaceRecord* place = (PlaceRecord*)p;
            XElement element = new XElement("place",
                new XAttribute("id", place->mID),
                new XAttribute("name", PlaceRecord.Name(place)),
                new XAttribute("hours", HoursText(&place->mHours)));
            Notes(element, (string)LBWindowsPlatform.String.Target(&place->mNotes));
            foreach (IntPtr included in PlaceRecord.Included(place))
            {
                if (places.Contains(included))
                {
                    element.Add(new XElement("include", new XAttribute("place", ((PlaceRecord*)included)->mID)));
                }
            }
            root.Add(element);
        }
        foreach (IntPtr p in wishes)
        {
            WishRecord* wish = (WishRecord*)p;
            XElement element = new XElement("task",
                new XAttribute("id", wish->mID),
                new XAttribute("level", wish->Wish.mLevel - levelBase),
                new XAttribute("name", WishRecord.Name(wish)),
                new XAttribute("importance", XmlConvert.ToString(wish->Wish.mWishImportance)),
                new XAttribute("effort", XmlConvert.ToString(wish->Wish.mEffort)),
                new XAttribute("desired-credits", XmlConvert.ToString(wish->Wish.mDesiredCredits)),
                new XAttribute("hue", wish->Wish.mHue),
                new XAttribute("done", XmlConvert.ToString(wish->Wish.mWishIsDone)),
                new XAttribute("staged", XmlConvert.ToString(wish->Wish.mWishIsStaged)),
                new XAttribute("schedule", ((RenreVo.Wish.ScheduleType)wish->Wish.mWishScheduleType).ToString()),
                new XAttribute("spawned", wish->Wish.mWasSpawned),
                new XAttribute("due-flag", wish->Wish.mDueFlag));
            if (wish->mPlace != null && places.Contains((IntPtr)wish->mPlace))
            {
                element.Add(new XAttribute("place", wish->mPlace->mID));
            }
            Time(element, "last-done", wish->mLastDone);
            Time(element, "scheduled", wish->mScheduledTime);
            Span(element, "period", wish->mPeriod);
            Span(element, "lead-time", wish->mLeadTime);
            Time(element, "due-date", wish->mDueDate);
            Time(element, "postponed-until", wish->mPostponedUntil);
            Notes(element, WishRecord.Notes(wish));
            foreach (DateTime time in WishRecord.Completions(wish))
            {
                element.Add(new XElement("completion", new XAttribute("time", XmlConvert.ToString(time, XmlDateTimeSerializationMode.Unspecified))));
            }
            root.Add(element);
        }
        foreach (IntPtr p in data.mAppointments)
        {
            AppointmentRecord* appointment = (AppointmentRecord*)p;
            if (appointment->mExistence != (int)RenreVo.RecordExistence.Exists || !wishes.Contains((IntPtr)appointment->mWish))
            {
                continue;
            }
            XElement element = new XElement("event",
                new XAttribute("task", appointment->mWish->mID),
                new XAttribute("specific-time", XmlConvert.ToString(appointment->mIsSpecificTime != 0)),
                new XAttribute("repeat", ((RenreVo.Appointment.RepeatType)appointment->mRepeatType).ToString()),
                new XAttribute("frequency", appointment->mFrequency),
                new XAttribute("week", ((RenreVo.Appointment.WeekOfMonth)appointment->mWeek).ToString()),
                new XAttribute("days", ((RenreVo.Appointment.DaysOfWeek)appointment->mDaysOfWeek).ToString()));
            Time(element, "start", appointment->mStartTime);
            Span(element, "duration", appointment->mDuration);
            Time(element, "repeat-last", appointment->mRepeatLastTime);
            Notes(element, (string)LBWindowsPlatform.String.Target(&appointment->mNotes));
            foreach (DateTime date in AppointmentRecord.Exceptions(appointment))
            {
                element.Add(new XElement("exception", new XAttribute("date", XmlConvert.ToString(date, XmlDateTimeSerializationMode.Unspecified))));
            }
            root.Add(element);
        }
        new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(filename);
    }

    private static void Notes(XElement element, string notes)
    {
        if (!string.IsNullOrEmpty(notes))
        {
            element.Add(new XElement("notes", notes));
        }
    }

    private static void Time(XElement element, string name, long ticks)
    {
        if (ticks != 0)
        {
            element.Add(new XAttribute(name, XmlConvert.ToString(new DateTime(ticks), XmlDateTimeSerializationMode.Unspecified)));
        }
    }

    private static void Span(XElement element, string name, long ticks)
    {
        if (ticks != 0)
        {
            element.Add(new XAttribute(name, XmlConvert.ToString(new TimeSpan(ticks))));
        }
    }

    /// <summary>The 42 bytes of an hours mask as hexadecimal digits.</summary>
    private static string HoursText(Hours* hours)
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < sizeof(Hours); i++)
        {
            text.Append(((byte*)hours)[i].ToString("x2"));
        }
        return text.ToString();
    }

    // ------------------------------------------------------------------ reading

    /// <summary>Reads filename into new records of context; throws when it is not an exchange file.</summary>
    internal static Content Read(Context* context, string filename)
    {
        XDocument document;
        try
        {
            document = XDocument.Load(filename);
        }
        catch (XmlException e)
        {
            throw new InvalidDataException("It is not a Life Balance exchange file: " + e.Message, e);
        }
        XElement root = document.Root;
        if (root.Name.LocalName != kRoot)
        {
            throw new InvalidDataException("It is not a Life Balance exchange file.");
        }
        try
        {
            return Read(context, root);
        }
        catch (FormatException e)
        {
            throw new InvalidDataException("The exchange file holds a value that is not one: " + e.Message, e);
        }
        catch (ArgumentException e)
        {
            throw new InvalidDataException("The exchange file holds a value that is not one: " + e.Message, e);
        }
        catch (OverflowException e)
        {
            throw new InvalidDataException("The exchange file holds a value that is not one: " + e.Message, e);
        }
    }

    private static Content Read(Context* context, XElement root)
    {
        ContextData data = ContextData.Of(context);
        Content content = new Content();
        Dictionary<string, IntPtr> places = new Dictionary<string, IntPtr>();
        Dictionary<string, IntPtr> wishes = new Dictionary<string, IntPtr>();

        foreach (XElement element in root.Elements("place"))
        {
            string name = Text(element, "name", "");
            IntPtr existing = FindPlace(data, name);
            if (existing != IntPtr.Zero)
            {
                places[Id(element)] = existing;
                continue;
            }
            PlaceRecord* place = PlaceRecord.New(context, data.NewID(), name);
            place->mExistence = (int)RenreVo.RecordExistence.DoesNotExist;
            DocumentFile.SetString(&place->mNotes, NotesOf(element));
            string hours = Text(element, "hours", null);
            if (hours != null)
            {
                if (hours.Length != 2 * sizeof(Hours))
                {
                    throw new FormatException("hours \"" + hours + "\"");
                }
                for (int i = 0; i < sizeof(Hours); i++)
                {
                    ((byte*)&place->mHours)[i] = byte.Parse(hours.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }
            }
            places[Id(element)] = (IntPtr)place;
            content.mPlaces.Add((IntPtr)place);
        }
        foreach (XElement element in root.Elements("place"))
        {
            IntPtr place = places[Id(element)];
            if (!content.mPlaces.Contains(place))
            {
                continue;
            }
            foreach (XElement include in element.Elements("include"))
            {
                PlaceRecord.Included((PlaceRecord*)place).Add(Find(places, include, "place"));
            }
        }

        int previousLevel = 0;
        foreach (XElement element in root.Elements("task"))
        {
            int level = Math.Max(1, Math.Min(int.Parse(Text(element, "level", "1"), CultureInfo.InvariantCulture), previousLevel + 1));
            previousLevel = level;
            WishRecord* wish = WishRecord.New(context, Text(element, "name", ""), level);
            wish->mExistence = (int)RenreVo.RecordExistence.DoesNotExist;
            WishRecord.SetNotes(wish, NotesOf(element));
            wish->Wish.mWishImportance = XmlConvert.ToDouble(Text(element, "importance", XmlConvert.ToString(wish->Wish.mWishImportance)));
            wish->Wish.mEffort = XmlConvert.ToDouble(Text(element, "effort", XmlConvert.ToString(wish->Wish.mEffort)));
            wish->Wish.mDesiredCredits = XmlConvert.ToDouble(Text(element, "desired-credits", "0"));
            wish->Wish.mHue = int.Parse(Text(element, "hue", "0"), CultureInfo.InvariantCulture);
            wish->Wish.mWishIsDone = XmlConvert.ToBoolean(Text(element, "done", "false"));
            wish->Wish.mWishIsStaged = XmlConvert.ToBoolean(Text(element, "staged", "false"));
            wish->Wish.mWishScheduleType = (int)(RenreVo.Wish.ScheduleType)Enum.Parse(typeof(RenreVo.Wish.ScheduleType), Text(element, "schedule", "0"), true);
            wish->Wish.mWasSpawned = int.Parse(Text(element, "spawned", "0"), CultureInfo.InvariantCulture);
            wish->Wish.mDueFlag = int.Parse(Text(element, "due-flag", "0"), CultureInfo.InvariantCulture);
            if (element.Attribute("place") != null)
            {
                wish->mPlace = (PlaceRecord*)Find(places, element, "place");
            }
            wish->mLastDone = TimeOf(element, "last-done");
            wish->mScheduledTime = TimeOf(element, "scheduled");
            wish->mPeriod = SpanOf(element, "period");
            wish->mLeadTime = SpanOf(element, "lead-time");
            wish->mDueDate = TimeOf(element, "due-date");
            wish->mPostponedUntil = TimeOf(element, "postponed-until");
            foreach (XElement completion in element.Elements("completion"))
            {
                WishRecord.Completions(wish).Add(new DateTime(TimeOf(completion, "time")));
            }
            wish->mModificationStamp = data.NewModificationStamp();
            wishes[Id(element)] = (IntPtr)wish;
            content.mWishes.Add((IntPtr)wish);
        }

        foreach (XElement element in root.Elements("event"))
        {
            WishRecord* wish = (WishRecord*)Find(wishes, element, "task");
            AppointmentRecord* appointment = AppointmentRecord.New(context, wish, new DateTime(TimeOf(element, "start")), XmlConvert.ToBoolean(Text(element, "specific-time", "false")));
            DocumentFile.SetString(&appointment->mNotes, NotesOf(element));
            appointment->mDuration = SpanOf(element, "duration");
            appointment->mRepeatLastTime = TimeOf(element, "repeat-last");
            appointment->mRepeatType = (int)(RenreVo.Appointment.RepeatType)Enum.Parse(typeof(RenreVo.Appointment.RepeatType), Text(element, "repeat", "0"), true);
            appointment->mFrequency = ushort.Parse(Text(element, "frequency", "1"), CultureInfo.InvariantCulture);
            appointment->mWeek = (int)(RenreVo.Appointment.WeekOfMonth)Enum.Parse(typeof(RenreVo.Appointment.WeekOfMonth), Text(element, "week", "0"), true);
            appointment->mDaysOfWeek = (byte)(RenreVo.Appointment.DaysOfWeek)Enum.Parse(typeof(RenreVo.Appointment.DaysOfWeek), Text(element, "days", "0"), true);
            foreach (XElement exception in element.Elements("exception"))
            {
                AppointmentRecord.Exceptions(appointment).Add(new DateTime(TimeOf(exception, "date")));
            }
            appointment->mModificationStamp = data.NewModificationStamp();
            content.mAppointments.Add((IntPtr)appointment);
        }
        return content;
    }

    /// <summary>The existing place of the context named name, ignoring case, or zero.</summary>
    private static IntPtr FindPlace(ContextData data, string name)
    {
        foreach (IntPtr p in data.mPlaces)
        {
            PlaceRecord* place = (PlaceRecord*)p;
            if (place->mExistence == (int)RenreVo.RecordExistence.Exists && string.Equals(PlaceRecord.Name(place), name, StringComparison.OrdinalIgnoreCase))
            {
                return p;
            }
        }
        return IntPtr.Zero;
    }

    private static string Text(XElement element, string name, string otherwise)
    {
        XAttribute attribute = element.Attribute(name);
        return attribute != null ? attribute.Value : otherwise;
    }

    private static string Id(XElement element)
    {
        string id = Text(element, "id", null);
        if (id == null)
        {
            throw new InvalidDataException("A <" + element.Name.LocalName + "> of the exchange file has no id.");
        }
        return id;
    }

    /// <summary>The record of the file whose id the attribute name of element gives.</summary>
    private static IntPtr Find(Dictionary<string, IntPtr> records, XElement element, string name)
    {
        IntPtr record;
        string id = Text(element, name, "");
        if (!records.TryGetValue(id, out record))
        {
            throw new InvalidDataException("The exchange file names a " + name + " (" + id + ") that it does not hold.");
        }
        return record;
    }

    private static string NotesOf(XElement element)
    {
        XElement notes = element.Element("notes");
        return notes != null ? notes.Value : "";
    }

    private static long TimeOf(XElement element, string name)
    {
        string text = Text(element, name, null);
        return text == null ? 0 : XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified).Ticks;
    }

    private static long SpanOf(XElement element, string name)
    {
        string text = Text(element, name, null);
        return text == null ? 0 : XmlConvert.ToTimeSpan(text).Ticks;
    }

    // ------------------------------------------------------------------ adding to a context

    /// <summary>
    /// Brings the records of content into their context, or takes them out again, telling the
    /// views as the other changes do: places created or deleted, each top-level section of tasks
    /// coming into or leaving existence, events created or deleted. The first time, the records
    /// join the context's lists, tasks at the end of the outline; later they stay there, only
    /// their existence changing, as with every record that undo can bring back.
    /// </summary>
    internal static void SetExistence(Context* context, Content content, bool exist)
    {
        ContextData data = ContextData.Of(context);
        RenreVo.RecordExistence existence = exist ? RenreVo.RecordExistence.Exists : RenreVo.RecordExistence.DoesNotExist;
        if (exist && !content.mAdded)
        {
            data.mPlaces.AddRange(content.mPlaces);
            data.InsertWishes(data.mWishes.Count, content.mWishes);
            data.mAppointments.AddRange(content.mAppointments);
            content.mAdded = true;
        }
        if (!exist && (content.mPlaces.Contains(data.mSelectedPlace) || content.mAppointments.Contains(data.mSelectedAppointment)))
        {
            data.Deselect();
        }

        RenreVo.Place anywhere = RenreVo.Place.Wrap(PlaceRecord.sAnywhere);
        if (exist)
        {
            foreach (IntPtr p in content.mPlaces)
            {
                ((PlaceRecord*)p)->mExistence = (int)existence;
                RenreVo.Place place = RenreVo.Place.Wrap((PlaceRecord*)p);
                data.BroadcastPlace(c => c.broadcast_OnCreatedPlace(place));
            }
        }
        foreach (IntPtr p in content.mWishes)
        {
            WishRecord* wish = (WishRecord*)p;
            if (wish->Wish.mLevel == 1)
            {
                data.SetSectionExistence(wish, existence);
            }
        }
        foreach (IntPtr p in content.mAppointments)
        {
            RenreVo.Appointment appointment = RenreVo.Appointment.Wrap((AppointmentRecord*)p);
            if (exist)
            {
                ((AppointmentRecord*)p)->mExistence = (int)existence;
                data.BroadcastAppointment(c => c.broadcast_OnCreatedAppointment(appointment));
            }
            else
            {
                data.BroadcastAppointment(c => c.broadcast_OnDeletingAppointment(appointment));
                ((AppointmentRecord*)p)->mExistence = (int)existence;
                data.BroadcastAppointment(c => c.broadcast_OnDeletedAppointment(appointment));
            }
        }
        if (!exist)
        {
            foreach (IntPtr p in content.mPlaces)
            {
                RenreVo.Place place = RenreVo.Place.Wrap((PlaceRecord*)p);
                data.BroadcastPlace(c => c.broadcast_OnDeletingPlace(place, anywhere));
                ((PlaceRecord*)p)->mExistence = (int)existence;
                data.BroadcastPlace(c => c.broadcast_OnDeletedPlace(place, anywhere));
            }
        }
        data.ChangedCursors();
        if (exist)
        {
            data.BroadcastWish(c => c.broadcast_OnImportedWishes());
        }
    }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>Writes an exchange file: the whole document, or only the selected task's section unless whole is set.</summary>
    internal static void desktop_context_write_exchange(Context* context, string filename, bool whole)
    {
        ExchangeFile.Write(context, filename, whole);
    }
}
