/*
 * Calendar and events: the appointment actions on a
 * document of sample data through its undo queue, the repeat rules over month ends and leap years,
 * exceptions and splits, and the same jobs from the main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>
/// The first half works on a bare document through its actions and undo queue; the second half
/// works through a real main window, doing each step on the window's thread through ProgramDriver.
/// </summary>
public class CalendarTests
{
    static DesktopContext Sample()
    {
        // CreateInitialData fills the document with sample data, so FirstExistingWish and at least
        // one place exist for the tests.
        DesktopContext document = new DesktopContext();
        document.CreateInitialData();
        return document;
    }

    static DateTime D(int year, int month, int day, int hour = 9)
    {
        // The hour defaults to 9, the time created events get here; tests pass hour 0 to get
        // midnight bounds, so D(2024,3,5,0) to D(2024,3,6,0) takes in the 9 o'clock event on 5
        // March.
        return new DateTime(year, month, day, hour, 0, 0);
    }

    /// <summary>A new event of the first task at start, selected, as a drop on a day makes it.</summary>
    static Appointment Create(DesktopContext document, DateTime start)
    {
        document.Perform("Create Event", new CreateAppointmentAction(document, document.FirstExistingWish, start, true));
        // Relies on the create action selecting the new event, so the selection is what gets
        // returned.
        return document.SelectedAppointment;
    }

    static void Modify(DesktopContext document, ModifyAppointmentAction action, AppointmentModification flag = AppointmentModification.ModifyExisting)
    {
        // The flag must be set before Perform and decides how far the edit reaches. As the delete
        // test below shows, ModifyExisting changes the whole series, CreateException changes one
        // occurrence, and Split changes this occurrence and every later one.
        action.SetModificationFlag(flag);
        document.Perform("Change Event", action);
    }

    /// <summary>The start times the calendar shows from start until before end.</summary>
    static List<DateTime> Shown(Context document, DateTime start, DateTime end)
    {
        var times = new List<DateTime>();
        var iterator = new AppointmentIterator(document, start, end);
        foreach (Appointment appointment in iterator)
        {
            // Reads the iterator's current start time instead of the appointment's StartTime, so a
            // repeating event adds one entry for each occurrence in the range.
            times.Add(iterator.AppointmentStartTime);
        }
        return times;
    }

    /// <summary>An event at start that repeats as type says, every frequency periods.</summary>
    static Appointment Repeating(DesktopContext document, DateTime start, Appointment.RepeatType type, uint frequency = 1)
    {
        Appointment appointment = Create(document, start);
        // Each setting is its own performed action, so building a repeating event takes three undo
        // steps: create, repeat type, frequency.
        Modify(document, new SetAppointmentRepeatTypeAction(document, type));
        Modify(document, new SetAppointmentFrequencyAction(document, frequency));
        return appointment;
    }

    [Fact]
    public void DroppedTaskBecomesASelectedEventOnItsDayUndoAndRedo()
    {
        DesktopContext document = Sample();
        Wish task = document.FirstExistingWish;
        Place home = document.GetAlphabeticPlaces()[0];
        document.Perform("Select Place", new SelectPlaceAction(document, home));
        var log = new List<string>();
        document.OnCreatedAppointment += a => log.Add("created");
        document.OnDeletingAppointment += a => log.Add("deleting");

        Appointment appointment = Create(document, D(2024, 3, 5));
        Assert.True(task == appointment.Wish);
        Assert.Equal(D(2024, 3, 5), document.EffectiveSelectedAppointmentTime);
        // The first range holds only 5 March, the second only 6 March, which shows the event does
        // not repeat.
        Assert.Equal(new[] { D(2024, 3, 5) }, Shown(document, D(2024, 3, 5, 0), D(2024, 3, 6, 0)));
        Assert.Empty(Shown(document, D(2024, 3, 6, 0), D(2024, 3, 7, 0)));

        // Undo removes the event but leaves the place that was selected before it was created.
        document.ActionQueue.Undo();
        Assert.Empty(Shown(document, D(2024, 3, 1, 0), D(2024, 4, 1, 0)));
        Assert.Equal(home, document.SelectedPlace);
        document.ActionQueue.Redo();
        Assert.Equal(appointment, document.SelectedAppointment);
        // The document raises its created and deleting events for undo and redo as well, not only
        // for the first Perform.
        Assert.Equal(new[] { "created", "deleting", "created" }, log);
    }

    [Fact]
    public void SelectingAnOccurrenceAndUndoingGoesBackToTheOneBefore()
    {
        DesktopContext document = Sample();
        Appointment appointment = Repeating(document, D(2024, 3, 4), Appointment.RepeatType.Daily);
        // The third occurrence of a daily series that starts 4 March; the time passed picks the
        // occurrence.
        document.Perform("Select Event", new SelectAppointmentAction(document, appointment, D(2024, 3, 6)));
        Assert.Equal(D(2024, 3, 6), document.EffectiveSelectedAppointmentTime);
        document.ActionQueue.Undo();
        // Undoing the selection goes back to the first occurrence, which creating the event had
        // selected.
        Assert.Equal(D(2024, 3, 4), document.EffectiveSelectedAppointmentTime);
    }

    /// <summary>
    /// Each row holds start, repeat type, frequency, an end that is not included, and the expected
    /// starts; the theory begins the range at start.Date, so the first occurrence always counts.
    /// </summary>
    public static IEnumerable<object[]> Repeats()
    {
        // every other day over the end of February in a leap year
        yield return new object[] { D(2024, 2, 27), Appointment.RepeatType.Daily, 2u, D(2024, 3, 3),
            new[] { D(2024, 2, 27), D(2024, 2, 29), D(2024, 3, 2) } };
        // on the 31st: only months that have one
        yield return new object[] { D(2023, 12, 31), Appointment.RepeatType.Monthly, 1u, D(2024, 6, 1),
            new[] { D(2023, 12, 31), D(2024, 1, 31), D(2024, 3, 31), D(2024, 5, 31) } };
        // every second month on the 30th: February has none
        yield return new object[] { D(2023, 12, 30), Appointment.RepeatType.Monthly, 2u, D(2024, 7, 1),
            new[] { D(2023, 12, 30), D(2024, 4, 30), D(2024, 6, 30) } };
        // 29 February: only in leap years
        yield return new object[] { D(2024, 2, 29), Appointment.RepeatType.Yearly, 1u, D(2029, 1, 1),
            new[] { D(2024, 2, 29), D(2028, 2, 29) } };
        // the fourth Thursday, which the start is, every month over the year's end
        yield return new object[] { D(2023, 11, 23), Appointment.RepeatType.NthWeek, 1u, D(2024, 3, 1),
            new[] { D(2023, 11, 23), D(2023, 12, 28), D(2024, 1, 25), D(2024, 2, 22) } };
    }

    [Theory]
    [MemberData(nameof(Repeats))]
    public void RepeatsFallOnTheDatesTheirTypeNames(DateTime start, Appointment.RepeatType type, uint frequency, DateTime end, DateTime[] expected)
    {
        DesktopContext document = Sample();
        Repeating(document, start, type, frequency);
        // For example, every other day from 27 February in a leap year gives 27, 29 February and 2
        // March; 4 March is past the end of 3 March at 9:00.
        Assert.Equal(expected, Shown(document, start.Date, end));
    }

    [Fact]
    public void WeeklyRepeatsOnTheChosenDaysOfEveryNthWeekFromTheStart()
    {
        DesktopContext document = Sample();
        // 31 January is a Wednesday, so counting every second week from its Monday (29 January)
        // gives that week, then the weeks of 12 and 26 February.
        Repeating(document, D(2024, 1, 31), Appointment.RepeatType.Weekly, 2);
        Modify(document, new SetAppointmentDaysOfWeekAction(document, Appointment.DaysOfWeek.Monday | Appointment.DaysOfWeek.Wednesday));
        // Monday 29 January is left out because it lies before the start, and the weeks of 5 and
        // 19 February are skipped.
        Assert.Equal(new[] { D(2024, 1, 31), D(2024, 2, 12), D(2024, 2, 14), D(2024, 2, 26), D(2024, 2, 28) },
            Shown(document, D(2024, 1, 1, 0), D(2024, 3, 1, 0)));
    }

    [Fact]
    public void LastWeekOfTheMonthIsTheFifthWhenThereIsOne()
    {
        DesktopContext document = Sample();
        Repeating(document, D(2024, 1, 26), Appointment.RepeatType.NthWeek);
        // 26 January 2024 is that month's fourth Friday, so changing the repeat to NthWeek takes
        // week and day from the start date.
        Assert.Equal(Appointment.WeekOfMonth.Fourth, document.SelectedAppointment.RepeatWeek);
        Assert.Equal(Appointment.DaysOfWeek.Friday, document.SelectedAppointment.RepeatDaysOfWeek);
        Modify(document, new SetAppointmentWeekOfMonthAction(document, Appointment.WeekOfMonth.Last));
        // With Last, February gives the 23rd, its last Friday, and March gives the 29th, its fifth
        // Friday, not the fourth (the 22nd).
        Assert.Equal(new[] { D(2024, 1, 26), D(2024, 2, 23), D(2024, 3, 29) }, Shown(document, D(2024, 1, 1, 0), D(2024, 4, 1, 0)));
    }

    [Fact]
    public void EndingDayIsTheLastOccurrenceAndNextPrevWalkTheTasksEvents()
    {
        DesktopContext document = Sample();
        Wish task = document.FirstExistingWish;
        // Every third day from 1 March gives 1, 4 and 7 March; the ending date set next keeps 7
        // March even though the event falls at 9:00 on that day.
        Repeating(document, D(2024, 3, 1), Appointment.RepeatType.Daily, 3);
        document.Perform("Change Ending Date", new SetAppointmentRepeatLastTimeAction(document, new DateTime(2024, 3, 7)));
        Appointment later = Create(document, D(2024, 3, 5, 14));
        Appointment found = null;

        // NextOccurrence looks strictly after the given time over all of the task's events and
        // returns DateTime.MinValue when there is none; found is set to the event it came from.
        Assert.Equal(D(2024, 3, 4), document.NextOccurrence(task, D(2024, 3, 1), ref found));
        // After 4 March the nearest occurrence belongs to the second event at 14:00, which found
        // now points to.
        Assert.Equal(D(2024, 3, 5, 14), document.NextOccurrence(task, D(2024, 3, 4), ref found));
        Assert.Equal(later, found);
        Assert.Equal(D(2024, 3, 7), document.NextOccurrence(task, D(2024, 3, 5, 14), ref found));
        Assert.Equal(DateTime.MinValue, document.NextOccurrence(task, D(2024, 3, 7), ref found));
        // PrevOccurrence from DateTime.MaxValue finds the last occurrence; before the first one it
        // returns MinValue and sets found to null.
        Assert.Equal(D(2024, 3, 7), document.PrevOccurrence(task, DateTime.MaxValue, ref found));
        Assert.Equal(DateTime.MinValue, document.PrevOccurrence(task, D(2024, 3, 1), ref found));
        Assert.Null(found);
    }

    [Fact]
    public void ACalendarTaskIsDueAtTheNextOccurrenceOfItsEvents()
    {
        DesktopContext document = Sample();
        Wish task = document.FirstExistingWish;
        document.Perform("Change Schedule", new SetWishScheduleTypeAction(task, Wish.ScheduleType.Linked));
        Create(document, D(2030, 3, 5));
        // With a Linked schedule the task's scheduled time follows its event, and undoing the
        // event clears it back to MinValue.
        Assert.Equal(D(2030, 3, 5), task.WishScheduledTime);
        document.ActionQueue.Undo();
        Assert.Equal(DateTime.MinValue, task.WishScheduledTime);
    }

    [Fact]
    public void MovingAllOccurrencesMovesTheRepeatItsDaysAndExceptions()
    {
        DesktopContext document = Sample();
        Appointment appointment = Repeating(document, D(2024, 3, 4), Appointment.RepeatType.Weekly);
        document.Perform("Select Event", new SelectAppointmentAction(document, appointment, D(2024, 3, 11)));
        // Deletes only the 11 March occurrence as an exception before the series is moved.
        Modify(document, new DeleteAppointmentAction(document), AppointmentModification.CreateException);
        document.Perform("Select Event", new SelectAppointmentAction(document, appointment, D(2024, 3, 18)));

        // Moves the selected 18 March occurrence to Wednesday 20 March with ModifyExisting, so the
        // whole series shifts two days.
        Modify(document, new SetAppointmentStartDateAction(document, D(2024, 3, 20)));
        Assert.Equal(Appointment.DaysOfWeek.Wednesday, appointment.RepeatDaysOfWeek);
        // The start moves from 4 to 6 March and the deleted exception from 11 to 13 March, so 13
        // March is still missing.
        Assert.Equal(new[] { D(2024, 3, 6), D(2024, 3, 20), D(2024, 3, 27) }, Shown(document, D(2024, 3, 1, 0), D(2024, 4, 1, 0)));
        Assert.Equal(D(2024, 3, 20), document.EffectiveSelectedAppointmentTime);
    }

    [Fact]
    public void JustThisOccurrenceBecomesAnExceptionUntilUndone()
    {
        DesktopContext document = Sample();
        Appointment appointment = Repeating(document, D(2024, 3, 4), Appointment.RepeatType.Weekly);
        document.Perform("Select Event", new SelectAppointmentAction(document, appointment, D(2024, 3, 11)));
        // Changing only 11 March to 15:00 makes a separate Once event, which the document then
        // selects.
        Modify(document, new SetAppointmentStartTimeAction(document, D(2024, 3, 11, 15)), AppointmentModification.CreateException);

        Appointment exception = document.SelectedAppointment;
        Assert.NotEqual(appointment, exception);
        Assert.Equal(Appointment.RepeatType.Once, exception.AppointmentRepeatType);
        // The series no longer shows 11 March at 9:00; the exception stands in its place at 15:00.
        Assert.Equal(new[] { D(2024, 3, 4), D(2024, 3, 11, 15), D(2024, 3, 18) }, Shown(document, D(2024, 3, 1, 0), D(2024, 3, 20, 0)));

        document.ActionQueue.Undo();
        Assert.Equal(appointment, document.SelectedAppointment);
        // Undo removes the exception, gives back the series' own 11 March occurrence and selects
        // the series again.
        Assert.Equal(new[] { D(2024, 3, 4), D(2024, 3, 11), D(2024, 3, 18) }, Shown(document, D(2024, 3, 1, 0), D(2024, 3, 20, 0)));
        document.ActionQueue.Redo();
        Assert.Equal(exception, document.SelectedAppointment);
        Assert.Equal(D(2024, 3, 11, 15), exception.StartTime);
    }

    [Fact]
    public void ThisAndLaterOccurrencesSplitOffAndPendingEditsMergeIntoOneUndo()
    {
        DesktopContext document = Sample();
        Appointment appointment = Repeating(document, D(2024, 3, 1), Appointment.RepeatType.Daily);
        document.Perform("Select Event", new SelectAppointmentAction(document, appointment, D(2024, 3, 3)));
        var duration = new SetAppointmentDurationAction(document, TimeSpan.FromHours(1));
        // Splitting at 3 March ends the original series on 2 March and starts a new one on 3
        // March, which carries the new duration.
        Modify(document, duration, AppointmentModification.Split);
        // Update changes the action that is still pending and returns true, so the second duration
        // joins the same undo step instead of adding one.
        Assert.True(duration.Update(document, TimeSpan.FromHours(2)));

        Appointment split = document.SelectedAppointment;
        Assert.Equal(new DateTime(2024, 3, 2), appointment.RepeatLastTime);
        // The original part keeps its duration of zero; only the split-off part has the two hours.
        Assert.Equal(TimeSpan.Zero, appointment.Duration);
        Assert.Equal(TimeSpan.FromHours(2), split.Duration);
        Assert.Equal(D(2024, 3, 3), split.StartTime);
        // The ranges of both parts together still give one occurrence a day, 1 to 5 March.
        Assert.Equal(5, Shown(document, D(2024, 3, 1, 0), D(2024, 3, 6, 0)).Count);

        document.ActionQueue.Undo();
        Assert.Equal(DateTime.MinValue, appointment.RepeatLastTime);
        // After one Undo the series runs without end again, and every occurrence in the range
        // belongs to the original event.
        Assert.Equal(new[] { appointment }, new AppointmentIterator(document, D(2024, 3, 1, 0), D(2024, 3, 6, 0)).Cast<Appointment>().Distinct());
    }

    [Theory]
    [InlineData(AppointmentModification.ModifyExisting, 0)]
    [InlineData(AppointmentModification.CreateException, 3)]
    [InlineData(AppointmentModification.Split, 1)]
    public void DeleteReachesAsFarAsTheChoiceAndUndoBringsItBack(AppointmentModification flag, int left)
    {
        DesktopContext document = Sample();
        Appointment appointment = Repeating(document, D(2024, 3, 1), Appointment.RepeatType.Daily);
        document.Perform("Select Event", new SelectAppointmentAction(document, appointment, D(2024, 3, 2)));
        // Deletes with the 2 March occurrence selected: ModifyExisting takes all four days of the
        // range, CreateException takes only 2 March and leaves three, Split ends the series on 1
        // March and leaves one.
        Modify(document, new DeleteAppointmentAction(document), flag);
        Assert.Null(document.SelectedAppointment);
        Assert.Equal(left, Shown(document, D(2024, 3, 1, 0), D(2024, 3, 5, 0)).Count);

        document.ActionQueue.Undo();
        Assert.Equal(4, Shown(document, D(2024, 3, 1, 0), D(2024, 3, 5, 0)).Count);
        // Undo brings back every occurrence and selects the original event at the occurrence that
        // was selected before.
        Assert.Equal(appointment, document.SelectedAppointment);
        Assert.Equal(D(2024, 3, 2), document.EffectiveSelectedAppointmentTime);
    }

    [Fact]
    public void EditsTellTheViewsBeforeAndAfterAndUndoTellsThemAgain()
    {
        DesktopContext document = Sample();
        Create(document, D(2024, 3, 1));
        var log = new List<string>();
        document.OnAppointmentScheduleChanging += a => log.Add("changing " + a.StartTime.Day);
        document.OnAppointmentScheduleChanged += a => log.Add("changed " + a.StartTime.Day);
        document.OnAppointmentStartTimeChanged += a => log.Add("start");
        document.OnAppointmentNotesChanged += a => log.Add("notes " + a.Notes);

        // Moving the date logs "changing" with the old day, then "changed" with the new one, then
        // the start-time event.
        Modify(document, new SetAppointmentStartDateAction(document, D(2024, 3, 2)));
        document.Perform("Change Event Notes", new SetAppointmentNotesAction(document, "bring cake"));
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        // Undoing the notes first, then the date, logs the same events again with the days the
        // other way round.
        Assert.Equal(new[] { "changing 1", "changed 2", "start", "notes bring cake", "notes ", "changing 2", "changed 1", "start" }, log);
    }

    // ------------------------------------------------------------------ from the main window

    /// <summary>A window of its own on a new document of sample data, its calendar at today.</summary>
    static LBForm Window()
    {
        ProgramDriver.Start();
        // Opens a window on a new document; the wait that follows lasts until the day list is
        // bound to that window's own document, and only then is sample data created in it.
        LBForm window = ProgramDriver.Open(null);
        AppointmentList day = Get<AppointmentList>(window, "dayAppointmentList");
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => day.Document != null && day.Document == window.Context));
        ProgramDriver.OnWindow(window, () => window.Context.CreateInitialData());
        return window;
    }

    /// <summary>Closes the window without saving the changes the test made.</summary>
    static void Close(LBForm window)
    {
        // BeginInvoke lets the window close on its own thread while this thread goes on to watch
        // for the question about unsaved changes.
        window.BeginInvoke((MethodInvoker)delegate { window.Close(); });
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window) || Asking());
        if (Asking())
        {
            // Answers No so the test's changes are not saved.
            ProgramDriver.Answer("?", DialogResult.No);
        }
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window));
    }

    /// <summary>True while a message box is up.</summary>
    static bool Asking()
    {
        try
        {
            // Looks for an open form whose type name contains MessageBox.
            return Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name.Contains("MessageBox"));
        }
        catch (InvalidOperationException)
        {
            // Enumerating OpenForms throws InvalidOperationException when the set of open forms
            // changes during the loop; that case counts as no box up, and WaitFor asks again.
            return false;
        }
    }

    static T Get<T>(object owner, string field)
    {
        return ProgramDriver.Field<T>(owner, field);
    }

    /// <summary>Calls a method of owner, public or not, on the window's thread.</summary>
    static void Call(LBForm window, object owner, string method, params object[] args)
    {
        // Finds the instance method by name alone, public or not, so that handlers such as
        // OnDragDrop or a private _Click can be called directly.
        MethodInfo info = owner.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        ProgramDriver.OnWindow(window, () => info.Invoke(owner, args));
    }

    /// <summary>Shows a calendar tab and paints the window, as the user would see it.</summary>
    static void Show(LBForm window, string page)
    {
        ProgramDriver.OnWindow(window, () =>
        {
            Get<TabControl>(window, "calendarTabs").SelectedTab = Get<TabPage>(window, page);
            // Refresh paints at once, so the day lists hold what they drew before Painted reads
            // them.
            window.Refresh();
        });
    }

    /// <summary>How many events a day list painted.</summary>
    static int Painted(LBForm window, AppointmentList list)
    {
        // Counts the entries that painting left in the list's private mStringSizes, taken as one
        // per event drawn.
        return ProgramDriver.OnWindow(window, () => { list.Refresh(); return Get<System.Collections.ArrayList>(list, "mStringSizes").Count; });
    }

    static AppointmentList MonthDay(LBForm window, int day)
    {
        // The month view's day lists are kept from index 0, so day 1 of the month is entry 0.
        return Get<AppointmentList[]>(Get<MonthView>(window, "monthView"), "mApptLists")[day - 1];
    }

    /// <summary>Drops the first task of the window's document on a day list, as a drag from the outline ends.</summary>
    static Appointment Drop(LBForm window, AppointmentList list)
    {
        LifeBalanceDocument document = window.Context;
        // The data object carrying the task is built on the window's thread, as a drag from the
        // outline would carry it.
        DataObject data = ProgramDriver.OnWindow(window, () => new DataObject(document.FirstExistingWish));
        // Allowed and chosen effects are both Move, the effect the drop handler is given.
        Call(window, list, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
        // A drop selects the new event, so the selection is what gets returned.
        return ProgramDriver.OnWindow(window, () => document.SelectedAppointment);
    }

    static void Scroll(LBForm window, string picker, ScrollEventType type)
    {
        // Calls the picker's handler, named after its scroll bar, with that scroll bar as sender.
        Call(window, window, picker + "_Scroll", Get<HScrollBar>(window, picker), new ScrollEventArgs(type, 0));
    }

    [Fact]
    public void MonthViewShowsTheMonthsEventsAndItsPickerAndTodayMoveIt()
    {
        LBForm window = Window();
        Show(window, "monthPage");
        Appointment appointment = Drop(window, MonthDay(window, 1));
        DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        // A drop makes the event at the document's default start time on the day it lands on.
        Assert.Equal(first + window.Context.DefaultAppointmentStartTime, appointment.StartTime);
        Assert.Equal(1, Painted(window, MonthDay(window, 1)));

        Scroll(window, "monthYearPicker", ScrollEventType.SmallIncrement);
        Assert.Equal(first.AddMonths(1).ToString("y"), ProgramDriver.OnWindow(window, () => Get<Label>(window, "monthYearLabel").Text));
        Assert.Equal(0, Painted(window, MonthDay(window, 1)));
        Scroll(window, "monthYearPicker", ScrollEventType.LargeDecrement);
        // LargeDecrement goes back a year: from next month, 12 months back is 11 months before the
        // current one.
        Assert.Equal(first.AddMonths(-11).ToString("y"), ProgramDriver.OnWindow(window, () => Get<Label>(window, "monthYearLabel").Text));
        ProgramDriver.OnWindow(window, () => Get<Button>(window, "monthTodayBtn").PerformClick());
        // The Today button brings the current month back, and day 1 shows the event again.
        Assert.Equal(1, Painted(window, MonthDay(window, 1)));
        Close(window);
    }

    [Fact]
    public void WeekViewStartsOnMondayAndItsPickerMovesAWeek()
    {
        LBForm window = Window();
        Show(window, "weekPage");
        AppointmentList[] days = Get<AppointmentList[]>(Get<WeekView>(window, "weekView"), "mApptLists");
        // Index 6 is the last day of a week that starts on Monday.
        Drop(window, days[6]);
        DateTime monday = ProgramDriver.OnWindow(window, () => Get<WeekView>(window, "weekView").StartOfWeek);
        Assert.Equal(DayOfWeek.Monday, monday.DayOfWeek);
        Assert.Equal(1, Painted(window, days[6]));

        Scroll(window, "weekPicker", ScrollEventType.SmallIncrement);
        Assert.StartsWith(monday.AddDays(7).ToString(LBForm.kShortDayDateFormat), ProgramDriver.OnWindow(window, () => Get<Label>(window, "weekLabel").Text));
        // One week later, the same list shows that week's day and so no event.
        Assert.Equal(0, Painted(window, days[6]));
        Close(window);
    }

    [Fact]
    public void DayViewMovesADayAtATimeAndMarksToday()
    {
        LBForm window = Window();
        Show(window, "dayPage");
        AppointmentList day = Get<AppointmentList>(window, "dayAppointmentList");
        Drop(window, day);
        Label label = Get<Label>(window, "dayLabel");
        // Today's date label is marked LightCyan.
        Assert.Equal(Color.LightCyan, ProgramDriver.OnWindow(window, () => label.BackColor));
        Assert.Equal(1, Painted(window, day));

        Scroll(window, "dayPicker", ScrollEventType.SmallDecrement);
        // SmallDecrement moves back exactly one day, and the label shows that day's long date.
        Assert.Equal(DateTime.Today.AddDays(-1).ToLongDateString(), ProgramDriver.OnWindow(window, () => label.Text));
        Assert.Equal(0, Painted(window, day));
        ProgramDriver.OnWindow(window, () => Get<Button>(window, "dayTodayBtn").PerformClick());
        Assert.Equal(DateTime.Today.ToLongDateString(), ProgramDriver.OnWindow(window, () => label.Text));
        Close(window);
    }

    [Fact]
    public void DoubleClickOnAMonthDayOpensThatDay()
    {
        LBForm window = Window();
        Show(window, "monthPage");
        MonthView month = Get<MonthView>(window, "monthView");
        ProgramDriver.OnWindow(window, () =>
        {
            Rectangle cell = MonthDay(window, 2).Bounds;
            // Puts the mouse two pixels above day 2's list, inside the month view: the double
            // click handler is given no position, so it must find the day from where the mouse is.
            Cursor.Position = month.PointToScreen(new Point(cell.X + cell.Width / 2, cell.Y - 2));
        });
        // Waits until the system reports the mouse inside the view before the double click is
        // sent.
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => month.ClientRectangle.Contains(month.PointToClient(Control.MousePosition))));
        Call(window, month, "OnDoubleClick", EventArgs.Empty);
        DateTime second = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 2);
        Assert.Equal(Get<TabPage>(window, "dayPage"), ProgramDriver.OnWindow(window, () => Get<TabControl>(window, "calendarTabs").SelectedTab));
        Assert.Equal(second.ToLongDateString(), ProgramDriver.OnWindow(window, () => Get<Label>(window, "dayLabel").Text));
        Close(window);
    }

    [Fact]
    public void ClickingAnEventShowsItsDetailsAndClickingBesideDeselects()
    {
        LBForm window = Window();
        Show(window, "dayPage");
        AppointmentList day = Get<AppointmentList>(window, "dayAppointmentList");
        Appointment appointment = Drop(window, day);
        LifeBalanceDocument document = window.Context;
        // Deselects first, so the click below has to select the event itself.
        Call(window, document, "Deselect");
        Assert.Equal(1, Painted(window, day));

        // A click at y 2 falls on the first row and selects its event, which also brings up the
        // event details.
        Call(window, day, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 2, 0));
        Assert.Equal(appointment, ProgramDriver.OnWindow(window, () => document.SelectedAppointment));
        Assert.True(ProgramDriver.OnWindow(window, () => Get<AppointmentDetails>(window, "appointmentDetails").Visible));
        // A click near the bottom, below the only row, deselects.
        Call(window, day, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, day.Height - 2, 0));
        Assert.Null(ProgramDriver.OnWindow(window, () => document.SelectedAppointment));

        // On a week day holding more events than it shows, a click on a row's colour bar deselects too.
        Show(window, "weekPage");
        AppointmentList weekDay = Get<AppointmentList[]>(Get<WeekView>(window, "weekView"), "mApptLists")[0];
        // Keeps dropping until a drop no longer adds a painted row, so the day then holds more
        // events than it shows.
        for (int dropped = 0; Painted(window, weekDay) == dropped; dropped++)
            Drop(window, weekDay);
        // The click at x 1 falls on the first row's colour bar.
        Call(window, weekDay, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 2, 0));
        Assert.Null(ProgramDriver.OnWindow(window, () => document.SelectedAppointment));
        Close(window);
    }

    [Fact]
    public void DroppingATaskOnAWeekDayMakesAnUntimedEventAtTheDefaultStartAndUndoTakesItAway()
    {
        LBForm window = Window();
        Show(window, "weekPage");
        WeekView week = Get<WeekView>(window, "weekView");
        AppointmentList wednesday = Get<AppointmentList[]>(week, "mApptLists")[2];
        LifeBalanceDocument document = window.Context;
        var drag = ProgramDriver.OnWindow(window, () => new DragEventArgs(new DataObject(document.FirstExistingWish), 0, 0, 0, DragDropEffects.Move, DragDropEffects.None));
        // The effect starts as None, so a Move afterwards shows that the list accepts a dragged
        // task.
        Call(window, wednesday, "OnDragEnter", drag);
        Assert.Equal(DragDropEffects.Move, drag.Effect);

        Appointment appointment = Drop(window, wednesday);
        // Index 2 is Wednesday, two days after the Monday the week starts on.
        Assert.Equal(week.StartOfWeek.AddDays(2) + document.DefaultAppointmentStartTime, appointment.StartTime);
        // A dropped event has no specific time, even though it starts at the default time.
        Assert.False(appointment.IsSpecificTime);
        ProgramDriver.Choose(window, "undoMenuItem");
        // The menu choice is handled on the window's thread, so the test waits for the list to
        // repaint empty.
        ProgramDriver.WaitFor(() => Painted(window, wednesday) == 0);
        Close(window);
    }

    [Fact]
    public void TaskDetailsAddPutsTheTaskOnTodayAndOpenShowsItsNextEvent()
    {
        LBForm window = Window();
        LifeBalanceDocument document = window.Context;
        Wish task = document.FirstExistingWish;
        var details = Get<Life_Balance.Controls.TaskDetails>(window, "taskDetails");
        ProgramDriver.OnWindow(window, () =>
        {
            document.Perform("Select Task", new SelectWishAction(document, task));
            // Selecting the task and making it Linked are two actions, done on the window's thread
            // before the Add button is clicked.
            document.Perform("Change Schedule", new SetWishScheduleTypeAction(task, Wish.ScheduleType.Linked));
        });
        Call(window, details, "calendarAddBtn_Click", null, EventArgs.Empty);
        Appointment appointment = ProgramDriver.OnWindow(window, () => document.SelectedAppointment);
        // Add puts the selected task's event on today at the default start time.
        Assert.Equal(DateTime.Today + document.DefaultAppointmentStartTime, appointment.StartTime);

        ProgramDriver.OnWindow(window, () => document.Perform("Select Task", new SelectWishAction(document, task)));
        // Selecting the task again updates the details so that its Open button is enabled, now
        // that it has an event.
        Assert.True(ProgramDriver.OnWindow(window, () => Get<Button>(details, "calendarOpenBtn").Enabled));
        Call(window, details, "calendarOpenBtn_Click", null, EventArgs.Empty);
        Assert.Equal(appointment, ProgramDriver.OnWindow(window, () => document.SelectedAppointment));
        Close(window);
    }

    [Fact]
    public void EditingOneOccurrenceInTheDetailsAsksAndMakesAnException()
    {
        LBForm window = Window();
        Show(window, "dayPage");
        LifeBalanceDocument document = window.Context;
        Appointment appointment = Drop(window, Get<AppointmentList>(window, "dayAppointmentList"));
        var details = Get<AppointmentDetails>(window, "appointmentDetails");
        ComboBox repeat = Get<ComboBox>(details, "repeatCombo");
        // Index 1 of the repeat list is Daily.
        ProgramDriver.OnWindow(window, () => repeat.SelectedIndex = 1);
        Assert.Equal(Appointment.RepeatType.Daily, appointment.AppointmentRepeatType);

        DateTime tomorrow = appointment.StartTime.AddDays(1);
        ProgramDriver.OnWindow(window, () => document.Perform("Select Event", new SelectAppointmentAction(document, appointment, tomorrow)));
        DateTimePicker date = Get<DateTimePicker>(details, "datePicker");
        // The date is set asynchronously: the change brings up the choice dialog, which the test
        // must answer from its own thread.
        window.BeginInvoke((MethodInvoker)delegate { date.Value = tomorrow.Date.AddDays(2); });
        AppointmentModDialog dialog = Get<AppointmentModDialog>(window, "mAppointmentModDialog");
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => dialog.Visible));
        ProgramDriver.OnWindow(dialog, () =>
        {
            // Chooses the one-occurrence option and confirms.
            Get<RadioButton>(dialog, "exceptionRadio").Checked = true;
            Get<Button>(dialog, "okButton").PerformClick();
        });
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => document.SelectedAppointment != appointment));
        // The exception starts on the new date, two days after the occurrence it came from.
        Assert.Equal(tomorrow.AddDays(2), document.SelectedAppointment.StartTime);
        // The series no longer occurs on the day that was changed.
        Assert.False(appointment.OccursBetween(tomorrow.Date, tomorrow.Date.AddDays(1)));
        Close(window);
    }

    [Fact]
    public void EventDetailsIconsGoToTheTaskAndToTheCalendarDay()
    {
        LBForm window = Window();
        Show(window, "monthPage");
        LifeBalanceDocument document = window.Context;
        Appointment appointment = Drop(window, MonthDay(window, 1));
        // Moves the month away from the event so that the icon's jump back can be seen.
        Scroll(window, "monthYearPicker", ScrollEventType.LargeIncrement);
        var details = Get<AppointmentDetails>(window, "appointmentDetails");
        Call(window, details, "calendarIcon_Click", null, EventArgs.Empty);
        // The calendar icon brings both the month view and the day view to the event's date.
        Assert.Equal(appointment.StartTime.ToString("y"), ProgramDriver.OnWindow(window, () => Get<Label>(window, "monthYearLabel").Text));
        Assert.Equal(appointment.StartTime.ToLongDateString(), ProgramDriver.OnWindow(window, () => Get<Label>(window, "dayLabel").Text));

        Call(window, details, "toTaskIcon_Click", null, EventArgs.Empty);
        // The task icon selects the event's task in the outline.
        Assert.True(appointment.Wish == ProgramDriver.OnWindow(window, () => document.SelectedWish));
        Close(window);
    }

    [Fact]
    public void EditDeleteEventRemovesTheSelectedEventAndUndoBringsItBack()
    {
        LBForm window = Window();
        Show(window, "dayPage");
        AppointmentList day = Get<AppointmentList>(window, "dayAppointmentList");
        Drop(window, day);
        // Edit > Delete removes the selected event, which the drop left selected.
        ProgramDriver.Choose(window, "deleteItem");
        ProgramDriver.WaitFor(() => Painted(window, day) == 0);
        ProgramDriver.Choose(window, "undoMenuItem");
        ProgramDriver.WaitFor(() => Painted(window, day) == 1);
        Close(window);
    }

    [Fact]
    public void AtMidnightTheDayViewStopsMarkingYesterdayAndTheTimerWaitsForTheNextMidnight()
    {
        LBForm window = Window();
        Label label = Get<Label>(window, "dayLabel");
        ProgramDriver.OnWindow(window, () =>
        {
            // Sets the private mStartDate to yesterday and marks the label, as a window opened the
            // day before would show it.
            window.GetType().GetField("mStartDate", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window, DateTime.Today.AddDays(-1));
            label.BackColor = Color.LightCyan;
        });
        // Taken before the tick, so the upper bound holds even if midnight falls during the tick.
        DateTime before = DateTime.Now;
        Call(window, window, "midnightTimer_Tick", null, EventArgs.Empty);
        // The tick clears the today mark, since the marked day is no longer today.
        Assert.NotEqual(Color.LightCyan, ProgramDriver.OnWindow(window, () => label.BackColor));
        Timer timer = Get<Timer>(window, "midnightTimer");
        // The timer is set to fire again no later than the next midnight, and after at least one
        // millisecond.
        Assert.InRange(ProgramDriver.OnWindow(window, () => timer.Interval), 1, (int)(DateTime.Today.AddDays(1) - before).TotalMilliseconds);
        Close(window);
    }
}
