/*
 * Tests of the to-do list, schedules, credits and balance: first the engine's rules on a sample
 * plan (the to-do order, due and repeat dates, credit decay, the purge horizon), then one test per
 * job through a window of the program.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>The engine's rules: the to-do order, due and repeat dates, credit decay and the purge horizon.</summary>
public class ToDoTests
{
    /// <summary>
    /// Builds an engine plan with the sample data and no window, so each engine test starts from
    /// the same tasks.
    /// </summary>
    static DesktopContext Plan()
    {
        DesktopContext plan = new DesktopContext();
        plan.CreateInitialData();
        return plan;
    }

    /// <summary>
    /// Walks the wishes from FirstExistingWish through Next and returns the first with that name,
    /// existing or not; an unknown name throws ArgumentException, which the purge test uses to show
    /// a task is gone.
    /// </summary>
    static Wish Find(DesktopContext plan, string name)
    {
        for (Wish w = plan.FirstExistingWish; w != null; w = w.Next)
        {
            if (w.Name == name) return w;
        }
        throw new ArgumentException(name);
    }

    /// <summary>
    /// Ranks the plan as the to-do list does: a PriorityList is updated, then a WishPriorityCursor
    /// walks it for one place (all places by default), with tasks at closed places only when
    /// includeClosed is true. The cursor is disposed after the walk.
    /// </summary>
    static List<string> ToDo(DesktopContext plan, Place place = null, bool includeClosed = false)
    {
        PriorityList list = new PriorityList(plan);
        list.Update();
        WishPriorityCursor cursor = new WishPriorityCursor(plan, list, place ?? Place.AllPlaces, includeClosed);
        List<string> names = new List<string>();
        for (Wish w = cursor.GotoFirst(); w != null; w = cursor.Next()) names.Add(w.Name);
        cursor.Dispose();
        return names;
    }

    /// <summary>
    /// Makes wish due at now plus fromNow with the given lead, as three actions through Perform so
    /// each goes on the undo queue; a negative fromNow gives a due time in the past.
    /// </summary>
    static void Due(DesktopContext plan, Wish wish, TimeSpan fromNow, TimeSpan lead)
    {
        plan.Perform("Type", new SetWishScheduleTypeAction(wish, Wish.ScheduleType.kDueDate));
        plan.Perform("Time", new SetWishScheduledTimeAction(wish, DateTime.Now + fromNow));
        plan.Perform("Lead", new SetWishLeadTimeAction(wish, lead));
    }

    [Fact]
    public void OrderPutsPastDueFirstThenImportanceTimesBalance()
    {
        DesktopContext plan = Plan();
        Wish exercise = Find(plan, "Exercise"), trip = Find(plan, "Plan a weekend trip"), report = Find(plan, "Finish the report");
        // Exercise is made a one-off so its sample routine time cannot rank it as due; the trip
        // gets full importance and the report falls an hour past due with no lead.
        plan.Perform("Once", new SetWishScheduleTypeAction(exercise, Wish.ScheduleType.kOnce));
        plan.Perform("Importance", new SetWishImportanceAction(trip, 1.0));
        Due(plan, report, TimeSpan.FromHours(-1), TimeSpan.Zero);
        List<string> order = ToDo(plan);
        // The past-due report comes first, then the trip at importance 1.0, then Exercise; only
        // the first three places are checked.
        Assert.Equal(new[] { "Finish the report", "Plan a weekend trip", "Exercise" }, order.GetRange(0, 3));
        // Categories such as Health are not tasks and never appear in the list.
        Assert.DoesNotContain("Health", order);

        // Health earns every credit: with the full balance weight its tasks fall behind the rest.
        plan.Perform("Reset", new ResetDesiredCreditsAction(plan));
        // ToggleWishDone is called directly, not through Perform.
        Find(plan, "Cook a healthy dinner").ToggleWishDone(plan);
        plan.RebalanceWeight = 1;
        order = ToDo(plan);
        Assert.True(order.IndexOf("Exercise") > order.IndexOf("Call parents"));
        plan.RebalanceWeight = 0;
        order = ToDo(plan);
        Assert.True(order.IndexOf("Exercise") < order.IndexOf("Call parents"));
        Assert.DoesNotContain("Cook a healthy dinner", order);
    }

    [Fact]
    public void TasksThatCanBeDoneNowComeBeforeThoseAtClosedPlaces()
    {
        DesktopContext plan = Plan();
        Wish cook = Find(plan, "Cook a healthy dinner");
        Hours closed = new Hours();
        // The hours passed here leave the place closed across the range given, and the cooking
        // task's place takes them.
        closed.SetSlots(0, 6, 0, 47, false);
        plan.Perform("Hours", new SetPlaceHoursAction(cook.Place, closed));
        plan.Perform("Importance", new SetWishImportanceAction(cook, 1.0));
        // Even at importance 1.0 a task at a closed place ranks below Answer e-mail, which can be
        // done now.
        List<string> all = ToDo(plan);
        Assert.True(all.IndexOf("Cook a healthy dinner") > all.IndexOf("Answer e-mail"));
        // For its own place the list is empty unless closed places are included, and choosing
        // Anywhere does not show it.
        Assert.Empty(ToDo(plan, cook.Place));
        Assert.Contains("Cook a healthy dinner", ToDo(plan, cook.Place, true));
        Assert.DoesNotContain("Cook a healthy dinner", ToDo(plan, Place.Anywhere));
    }

    [Fact]
    public void SubtasksInOrderOfferOnlyTheFirstNotDone()
    {
        DesktopContext plan = Plan();
        Wish family = Find(plan, "Family");
        // Staged on Family offers its subtasks one at a time: the trip stays out until Call
        // parents, the first not done, is done.
        plan.Perform("Staged", new SetWishStagedAction(family, true));
        Assert.DoesNotContain("Plan a weekend trip", ToDo(plan));
        Find(plan, "Call parents").ToggleWishDone(plan);
        Assert.Contains("Plan a weekend trip", ToDo(plan));
        // The test expects ToggleWishDone not to enter the undo queue: the single Undo takes back
        // the staged setting.
        plan.ActionQueue.Undo();
        Assert.False(family.WishIsStaged);
    }

    [Fact]
    public void LeadTimeMakesATaskComingDueThenDueThenPastDue()
    {
        DesktopContext plan = Plan();
        Wish report = Find(plan, "Finish the report");
        // With the due time 3 hours ahead, a 1-hour lead gives not due, 2 hours coming due and 4
        // hours due. A time a minute ago gives past due, and Undo restores the time with the
        // 4-hour lead kept, so due again.
        Due(plan, report, TimeSpan.FromHours(3), TimeSpan.FromHours(1));
        Assert.Equal(Wish.DueFlag.kNotDueFlag, report.WishDueFlag);
        plan.Perform("Lead", new SetWishLeadTimeAction(report, TimeSpan.FromHours(2)));
        Assert.Equal(Wish.DueFlag.kComingDueFlag, report.WishDueFlag);
        plan.Perform("Lead", new SetWishLeadTimeAction(report, TimeSpan.FromHours(4)));
        Assert.Equal(Wish.DueFlag.kDueFlag, report.WishDueFlag);
        plan.Perform("Time", new SetWishScheduledTimeAction(report, DateTime.Now.AddMinutes(-1)));
        Assert.Equal(Wish.DueFlag.kPastDueFlag, report.WishDueFlag);
        plan.ActionQueue.Undo();
        Assert.Equal(Wish.DueFlag.kDueFlag, report.WishDueFlag);
    }

    [Fact]
    public void RoutineIsDueAPeriodAfterDoneAndComesBackWhenDue()
    {
        DesktopContext plan = Plan();
        Wish exercise = Find(plan, "Exercise");
        exercise.ToggleWishDone(plan);
        // Completing a routine schedules it at last done plus its period, two days for the sample
        // Exercise.
        Assert.Equal(exercise.WishLastDone + TimeSpan.FromDays(2), exercise.WishScheduledTime);
        // Ranking while the period has not run leaves the task done.
        ToDo(plan);
        Assert.True(exercise.WishIsDone);

        // With a zero period the task is due at once, so ranking brings it back undone while the
        // credit from completing it remains.
        plan.Perform("Every", new SetWishPeriodAction(exercise, TimeSpan.Zero));
        Assert.Contains("Exercise", ToDo(plan));
        Assert.False(exercise.WishIsDone);
        Assert.True(exercise.TotalActualCredits(DateTime.Now) > 0);
    }

    [Fact]
    public void SkipCatchUpAndPostponeMoveTheScheduleWithoutCredit()
    {
        DesktopContext plan = Plan();
        Wish exercise = Find(plan, "Exercise");
        plan.Perform("Every", new SetWishPeriodAction(exercise, TimeSpan.FromDays(1)));
        // A 1-day period last done 3 days ago leaves the routine more than one period overdue,
        // where both skip and catch up are offered.
        plan.Perform("Last", new SetWishLastDoneAction(exercise, DateTime.Now.AddDays(-3)));
        Assert.True(SkipAction.CanSkip(exercise) && CatchUpAction.CanCatchUp(exercise));

        DateTime due = exercise.WishScheduledTime;
        // Skip moves the due time one period on, here from due to due plus one day, still in the
        // past, so it stays past due.
        plan.Perform("Skip", new SkipAction(exercise));
        Assert.Equal(due.AddDays(1), exercise.WishScheduledTime);
        Assert.Equal(Wish.DueFlag.kPastDueFlag, exercise.WishDueFlag);

        // Catch up moves the schedule past now, more than 23 hours ahead with a 1-day period. It
        // marks the task caught up, earns no credit, and leaves neither skip nor catch up offered.
        plan.Perform("Catch Up", new CatchUpAction(exercise));
        Assert.Equal(Wish.DueFlag.kCaughtUpFlag, exercise.WishDueFlag);
        Assert.True(exercise.WishScheduledTime > DateTime.Now.AddHours(23));
        Assert.False(SkipAction.CanSkip(exercise) || CatchUpAction.CanCatchUp(exercise));
        Assert.Equal(0, exercise.TotalActualCredits(DateTime.Now));
        Assert.DoesNotContain("Exercise", ToDo(plan));
        // Undo takes back only the catch up, leaving the skipped time.
        plan.ActionQueue.Undo();
        Assert.Equal(due.AddDays(1), exercise.WishScheduledTime);

        Wish parents = Find(plan, "Call parents");
        // Skip is not offered for Call parents. Postponing its parent Family to tomorrow marks the
        // task postponed and hides it until undone.
        Assert.False(SkipAction.CanSkip(parents));
        plan.Perform("Postpone", new PostponeAction(Find(plan, "Family"), DateTime.Today.AddDays(1)));
        Assert.Equal(Wish.DueFlag.kPostponedFlag, parents.WishDueFlag);
        Assert.DoesNotContain("Call parents", ToDo(plan));
        plan.ActionQueue.Undo();
        Assert.Contains("Call parents", ToDo(plan));
    }

    [Fact]
    public void DoneTasksEarnTheirEffortHalvingEachHalfLife()
    {
        DesktopContext plan = Plan();
        // With a 10-day half-life the 1.2 credit of the done task halves every 10 days: 1.2 now,
        // 0.6 at day 10, 0.3 at day 20, all counted in Family's total.
        plan.CreditHalfLife = TimeSpan.FromDays(10);
        Wish parents = Find(plan, "Call parents");
        plan.Perform("Effort", new SetCreditIncrementAction(parents, 1.2));
        parents.ToggleWishDone(plan);
        DateTime now = DateTime.Now;
        Wish family = Find(plan, "Family");
        Assert.Equal(1.2, family.TotalActualCredits(now), 3);
        Assert.Equal(0.6, family.TotalActualCredits(now.AddDays(10)), 3);
        Assert.Equal(0.3, family.TotalActualCredits(now.AddDays(20)), 3);
        plan.ActionQueue.Undo();
        // Undo takes back the effort change but not the completion, so Family's credit falls to
        // 0.1 rather than to zero.
        Assert.Equal(0.1, family.TotalActualCredits(now), 3);
    }

    [Fact]
    public void PurgeRemovesOnlyDoneNonRepeatingTasksOlderThanTheHorizon()
    {
        DesktopContext plan = Plan();
        // With a 30-day horizon Answer e-mail, done 31 days ago, goes; Call parents was done just
        // now. Water the plants is old too but stays, by the test name's non-repeating condition.
        plan.PurgeHorizon = TimeSpan.FromDays(30);
        foreach (string name in new[] { "Answer e-mail", "Call parents", "Water the plants" })
        {
            Find(plan, name).ToggleWishDone(plan);
        }
        plan.Perform("Old", new SetWishLastDoneAction(Find(plan, "Answer e-mail"), DateTime.Now.AddDays(-31)));
        plan.Perform("Old", new SetWishLastDoneAction(Find(plan, "Water the plants"), DateTime.Now.AddDays(-31)));
        // The reference is taken before the purge because Find cannot reach the task afterwards;
        // its Exists then turns false.
        Wish answer = Find(plan, "Answer e-mail");
        plan.PurgeCompletedTasks();
        Assert.False(answer.Exists);
        Assert.Throws<ArgumentException>(() => Find(plan, "Answer e-mail"));
        Assert.True(Find(plan, "Call parents").Exists && Find(plan, "Water the plants").Exists);
    }
}

/// <summary>A window of the program holding the sample plan, shared by the window tests and closed after them.</summary>
public class ToDoWindow : IDisposable
{
    public readonly LBForm Window;

    public ToDoWindow()
    {
        // Start makes sure the program runs; its result is unused and a separate window is opened
        // on a null path.
        ProgramDriver.Start();
        Window = ProgramDriver.Open(null);
        ProgramDriver.OnWindow(Window, () =>
        {
            // The sample plan is loaded into the window's document on the window's thread, and the
            // place popup is set to offer all places.
            LifeBalanceDocument plan = (LifeBalanceDocument)Window.Context;
            plan.CreateInitialData();
            plan.RemapToplevelColors();
            ProgramDriver.Field<PlacePopup>(Window, "placePopup").ShowAllPlaces = true;
        });
    }

    /// <summary>Takes back every change the tests made (all undoable) and shows the to-do list for all places, updated.</summary>
    public void Fresh()
    {
        // Undoing until no action name remains rewinds every queued change, which is why the tests
        // change the plan through Perform. RebalanceWeight, the slice, place, check boxes and tab
        // are not on the queue, so they are reset by hand before Update ranks the list.
        ProgramDriver.OnWindow(Window, () =>
        {
            LifeBalanceDocument plan = (LifeBalanceDocument)Window.Context;
            while (plan.ActionQueue.CurrentUndoActionName != null) plan.ActionQueue.Undo();
            plan.RebalanceWeight = 0.5;
            Window.SelectSlice(-1);
            ProgramDriver.Field<PlacePopup>(Window, "placePopup").SelectedItem = Place.AllPlaces;
            ProgramDriver.Field<CheckBox>(Window, "closedPlacesCheck").Checked = false;
            ProgramDriver.Field<CheckBox>(Window, "lockCheck").Checked = false;
            ProgramDriver.Field<TabControl>(Window, "TabsControl").SelectedTab = ProgramDriver.Field<TabPage>(Window, "ToDoTab");
            ProgramDriver.Field<Button>(Window, "updateBtn").PerformClick();
        });
    }

    /// <summary>
    /// Closes the window, answering No when it asks to save the plan (a purge cannot be undone).
    /// Once the program's exit has been cancelled (StartTests), windows no longer close: then the
    /// window is left open after a while.
    /// </summary>
    public void Dispose()
    {
        Fresh();
        ProgramDriver.OnWindow(Window, () => { Window.IsModified = false; });
        // Close is posted with BeginInvoke so the test thread stays free to answer a prompt.
        Window.BeginInvoke((MethodInvoker)delegate { Window.Close(); });
        // The loop ends once the window leaves the list or after 10 seconds. Every 100 ms it
        // answers No to any box whose type name contains MessageBox, on that box's thread.
        DateTime end = DateTime.Now.AddSeconds(10);
        while (ProgramDriver.Windows().Contains(Window) && DateTime.Now < end)
        {
            Form box = ProgramDriver.Showing<Form>(form => form.GetType().Name.Contains("MessageBox"));
            if (box != null) box.BeginInvoke((MethodInvoker)delegate { box.DialogResult = DialogResult.No; box.Close(); });
            System.Threading.Thread.Sleep(100);
        }
    }
}

/// <summary>The same jobs run from the main window.</summary>
public class ToDoWindowTests : IClassFixture<ToDoWindow>
{
    readonly LBForm window;
    readonly LifeBalanceDocument plan;

    /// <summary>
    /// xUnit makes an instance per test with the shared fixture, so Fresh here resets the window
    /// before each test.
    /// </summary>
    public ToDoWindowTests(ToDoWindow fixture)
    {
        fixture.Fresh();
        window = fixture.Window;
        plan = (LifeBalanceDocument)window.Context;
    }

    /// <summary>
    /// On runs a call on the window's thread; Perform runs an action through the document so that
    /// Fresh can undo it.
    /// </summary>
    void On(System.Action call) { ProgramDriver.OnWindow(window, call); }
    T On<T>(Func<T> call) { return ProgramDriver.OnWindow(window, call); }
    static T F<T>(object owner, string name) { return ProgramDriver.Field<T>(owner, name); }
    void Perform(RenreVo.Action action) { On(() => plan.Perform("Test", action)); }

    /// <summary>
    /// Invokes a non-public instance method by name on owner's runtime type; a private method
    /// declared only on a base class is not found.
    /// </summary>
    static void Call(object owner, string method, params object[] args)
    {
        owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
    }

    /// <summary>
    /// Unlike the engine's Find, this skips wishes that no longer exist and returns null instead of
    /// throwing, so a wait can poll for a purged task to vanish.
    /// </summary>
    Wish Find(string name)
    {
        for (Wish w = plan.FirstExistingWish; w != null; w = w.Next)
        {
            if (w.Name == name && w.Exists) return w;
        }
        return null;
    }

    /// <summary>
    /// Reads the named WishList's rows in shown order through its own cursor on the window thread.
    /// </summary>
    List<string> Rows(string list = "ToDoList")
    {
        return On(() =>
        {
            WishCursor cursor = F<WishList>(window, list).WishCursor;
            List<string> names = new List<string>();
            for (Wish w = cursor.GotoFirst(); w != null; w = cursor.Next()) names.Add(w.Name);
            return names;
        });
    }

    /// <summary>Selects wish as a click would, then chooses a menu item.</summary>
    void Choose(Wish wish, string item)
    {
        On(() => window.SelectWish(wish));
        ProgramDriver.Choose(window, item);
    }

    /// <summary>Presses the mouse at angle degrees (clockwise from 12) halfway out in chart, as on a slice; with to, drags there.</summary>
    void Press(PieChart chart, int angle, int? to = null)
    {
        // The point lies a quarter of the width from the centre at angle a clockwise from 12: x
        // grows with the sine, y falls with the cosine because screen y points down. For 90
        // degrees in a 200-wide chart: (100 + 50, 100 − 0) = (150, 100).
        Func<int, MouseEventArgs> at = a => new MouseEventArgs(MouseButtons.Left, 1,
            (int)(chart.Width / 2 + chart.Width / 4 * Math.Sin(a * Math.PI / 180)), (int)(chart.Width / 2 - chart.Width / 4 * Math.Cos(a * Math.PI / 180)), 0);
        On(() =>
        {
            // The mouse handlers are called directly on the window thread; the release goes to the
            // end point, so a drag ends where it moved.
            Call(chart, "OnMouseDown", at(angle));
            if (to != null) Call(chart, "OnMouseMove", at(to.Value));
            Call(chart, "OnMouseUp", at(to ?? angle));
        });
    }

    [Fact]
    public void ToDoListShowsTheTasksOfThePlaceChosenAndClosedPlacesOnRequest()
    {
        // A place made while all places are chosen leaves that choice.
        Perform(new NewPlaceAction(plan, "Garden"));
        Assert.Equal(Place.AllPlaces, On(() => F<PlacePopup>(window, "placePopup").SelectedItem));
        Wish cook = Find("Cook a healthy dinner");
        // Anywhere leaves the cooking task out. Closing its place and choosing that place empties
        // the list until closed places are shown.
        On(() => F<PlacePopup>(window, "placePopup").SelectedItem = Place.Anywhere);
        Assert.DoesNotContain(cook.Name, Rows());
        Hours closed = new Hours();
        closed.SetSlots(0, 6, 0, 47, false);
        Perform(new SetPlaceHoursAction(cook.Place, closed));
        On(() => F<PlacePopup>(window, "placePopup").SelectedItem = cook.Place);
        Assert.Empty(Rows());
        On(() => F<CheckBox>(window, "closedPlacesCheck").Checked = true);
        Assert.Contains(cook.Name, Rows());
    }

    [Fact]
    public void ToDoListOfANewSampleWindowDrawsItsRowsWhenItsTabIsShown()
    {
        // An empty path gives what the test treats as a new sample window, unlike the null path
        // used elsewhere.
        LBForm sample = ProgramDriver.Open("");
        WishList list = F<WishList>(sample, "ToDoList");
        // A user sees the new window drawn before choosing the tab; under Mono the hidden list is painted too.
        System.Threading.Thread.Sleep(1000);
        ProgramDriver.OnWindow(sample, () => F<TabControl>(sample, "TabsControl").SelectedTab = F<TabPage>(sample, "ToDoTab"));
        // The first row's colour bar, at the list's left edge, is drawn in the row's colour.
        int pixel = ProgramDriver.OnWindow(sample, () =>
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(list.Width, list.Height))
            {
                list.DrawToBitmap(bitmap, list.ClientRectangle);
                // Pixel (2, 4), just inside the list's top-left corner, must differ from the
                // background; the window is closed before the assert so a failure does not leave
                // it open.
                return bitmap.GetPixel(2, 4).ToArgb();
            }
        });
        int background = ProgramDriver.OnWindow(sample, () => list.BackColor.ToArgb());
        FilesTests.Close(sample);
        Assert.NotEqual(background, pixel);
    }

    [Fact]
    public void ToDoListIsReRankedByUpdateNowOrAtOnceWhenUnlocked()
    {
        Wish call = Find("Call parents");
        // With lockCheck cleared, as Fresh leaves it, the importance change keeps the row in place
        // until Update is pressed.
        int before = Rows().IndexOf(call.Name);
        Perform(new SetWishImportanceAction(call, 1.0));
        Assert.Equal(before, Rows().IndexOf(call.Name));
        On(() => F<Button>(window, "updateBtn").PerformClick());
        // Exercise, a routine the sample plan sets for 18:00, leads once that time is past.
        Assert.Equal(call.Name, Rows().Find(name => name != "Exercise"));

        // With lockCheck checked, the next change re-ranks without Update; the wait polls until
        // importance 0 puts the task last.
        On(() => F<CheckBox>(window, "lockCheck").Checked = true);
        Perform(new SetWishImportanceAction(call, 0.0));
        ProgramDriver.WaitFor(() => Rows().IndexOf(call.Name) == Rows().Count - 1);
    }

    [Fact]
    public void ImportanceAndEffortSlidersChangeTheTaskUndoably()
    {
        Wish call = Find("Call parents");
        Life_Balance.Controls.TaskDetails details = F<Life_Balance.Controls.TaskDetails>(window, "taskDetails");
        double effort = call.Effort;
        On(() =>
        {
            window.SelectWish(call);
            // End moves the slider to its end; its release is kept as an arrow's is.
            F<TrackBar>(details, "importanceBar").Value = 100;
            // Setting Value alone does not reach the task; the KeyUp handlers commit it at 100
            // slider units per unit, so 150 gives an effort of 1.5.
            Call(details, "importanceBar_KeyUp", null, new KeyEventArgs(Keys.End));
            F<TrackBar>(details, "effortBar").Value = 150;
            Call(details, "effortBar_KeyUp", null, new KeyEventArgs(Keys.Right));
        });
        Assert.Equal(1.0, call.WishImportance);
        Assert.Equal(1.5, call.Effort);
        // Undo takes back the effort change, and the slider follows the restored value; an effort
        // of 0.1 shows as 10.
        On(() => plan.ActionQueue.Undo());
        Assert.Equal(effort, call.Effort);
        Assert.Equal((int)Math.Round(effort * 100), On(() => F<TrackBar>(details, "effortBar").Value));
    }

    [Fact]
    public void TimeTabSetsHowATaskHappens()
    {
        Wish call = Find("Call parents");
        Life_Balance.Controls.TaskDetails details = F<Life_Balance.Controls.TaskDetails>(window, "taskDetails");
        On(() =>
        {
            window.SelectWish(call);
            // The list's values are Routinely, ByDueDate and ByCalendar, while the task reports
            // the k-prefixed ScheduleType values.
            F<ComboBox>(details, "happensList").SelectedValue = Wish.ScheduleType.Routinely;
            F<Life_Balance.Controls.DurationPicker>(details, "everyDuration").Duration = TimeSpan.FromDays(3);
            // Each changed handler is called after its Duration is set so the value reaches the
            // task.
            Call(details, "everyDuration_DurationChanged", null, EventArgs.Empty);
            F<Life_Balance.Controls.DurationPicker>(details, "leadDuration").Duration = TimeSpan.FromHours(5);
            Call(details, "leadDuration_DurationChanged", null, EventArgs.Empty);
        });
        Assert.Equal(Wish.ScheduleType.kRoutinely, call.WishScheduleType);
        Assert.Equal(TimeSpan.FromDays(3), call.WishPeriod);
        Assert.Equal(TimeSpan.FromHours(5), call.WishLeadTime);

        // Five days ahead at 17:00; the time and date pickers are set separately, and the task's
        // time must equal the two combined.
        DateTime due = DateTime.Today.AddDays(5).AddHours(17);
        On(() =>
        {
            F<ComboBox>(details, "happensList").SelectedValue = Wish.ScheduleType.ByDueDate;
            F<DateTimePicker>(details, "timePicker").Value = due;
            F<DateTimePicker>(details, "datePicker").Value = due.Date;
        });
        Assert.Equal(due, call.WishScheduledTime);

        Wish trip = Find("Plan a weekend trip");
        On(() =>
        {
            window.SelectWish(trip);
            F<ComboBox>(details, "happensList").SelectedValue = Wish.ScheduleType.ByCalendar;
            // After a calendar entry is added, the trip's next-appointment popup is enabled. After
            // Update the trip is scheduled for today at DefaultAppointmentStartTime and is not in
            // the list.
            Call(details, "calendarAddBtn_Click", null, EventArgs.Empty);
            window.SelectWish(Find("Family"));
            // The subtasks check box acts on the selected task, so Family is selected to stage it,
            // then the trip again.
            F<CheckBox>(details, "subtasksCheck").Checked = true;
            window.SelectWish(trip);
        });
        Assert.True(On(() => F<NextPopup>(details, "nextPopup").Enabled));
        Assert.True(Find("Family").WishIsStaged);
        On(() => F<Button>(window, "updateBtn").PerformClick());
        Assert.Equal(DateTime.Today + plan.DefaultAppointmentStartTime, trip.WishScheduledTime);
        Assert.DoesNotContain(trip.Name, Rows());
    }

    [Fact]
    public void MarkingDoneEarnsCreditInTheActualPieAndAccomplishmentsAndASliceFiltersThem()
    {
        // One task is completed from the menu and one by a CheckBoxAction; Accomplishments shows
        // the later one first.
        Choose(Find("Call parents"), "completeMenuItem");
        ProgramDriver.WaitFor(() => Find("Call parents").WishIsDone);
        Perform(new CheckBoxAction(plan, Find("Cook a healthy dinner")));
        Assert.Equal(new[] { "Cook a healthy dinner", "Call parents" }, Rows("Accomplishments"));
        ActualPieChart actual = F<ActualPieChart>(window, "actualPieChart");
        // An mAngles entry past 180 at index 2 means the first two slices span more than half the
        // actual pie.
        Assert.True(On(() => (int)F<System.Collections.ArrayList>(actual, "mAngles")[2]) > 180);

        // A press at 300 degrees falls in the Family slice, which limits Accomplishments to Call
        // parents and names the slice in sliceLabel.
        Press(actual, 300);
        Assert.Equal(new[] { "Call parents" }, Rows("Accomplishments"));
        Assert.Equal("Family", On(() => F<Label>(window, "sliceLabel").Text));
        On(() => window.SelectSlice(-1));
    }

    [Fact]
    public void CatchUpSkipAndPostponeFromTheTaskMenu()
    {
        Wish exercise = Find("Exercise");
        Perform(new SetWishPeriodAction(exercise, TimeSpan.FromDays(1)));
        Perform(new SetWishLastDoneAction(exercise, DateTime.Now.AddDays(-3)));
        DateTime due = exercise.WishScheduledTime;
        Choose(exercise, "skipMenuItem");
        ProgramDriver.WaitFor(() => exercise.WishScheduledTime == due.AddDays(1));
        ProgramDriver.Choose(window, "catchUpMenuItem");
        ProgramDriver.WaitFor(() => exercise.WishDueFlag == Wish.DueFlag.kCaughtUpFlag);

        Wish call = Find("Call parents");
        Choose(call, "postponeMenuItem");
        PostponeDialog dialog = ProgramDriver.Shown<PostponeDialog>();
        ProgramDriver.OnWindow(dialog, () => F<Button>(dialog, "postponeBtn").PerformClick());
        ProgramDriver.WaitFor(() => call.WishDueFlag == Wish.DueFlag.kPostponedFlag);
        On(() => F<Button>(window, "updateBtn").PerformClick());
        Assert.DoesNotContain(call.Name, Rows());
        Assert.DoesNotContain(exercise.Name, Rows());
    }

    [Fact]
    public void DesiredPieIsResetToEqualSlicesAndChangedByDraggingASlice()
    {
        DesiredPieChart desired = F<DesiredPieChart>(window, "desiredPieChart");
        // Reset sets each category's desired credits to 1, so the four slices are equal with
        // boundaries every 90 degrees.
        ProgramDriver.Choose(window, "resetItem");
        ProgramDriver.WaitFor(() => Find("Home").DesiredCredits == 1);
        Assert.Equal(new object[] { 0, 90, 180, 270, 360 }, On(() => F<System.Collections.ArrayList>(desired, "mAngles").ToArray()));
        // Dragging from 45 degrees, inside the first slice, to 180 moves its end to about 180,
        // within two degrees for the rounded press point. The desired total stays 4 as the other
        // slices shrink.
        Press(desired, 45, 180);
        Assert.InRange(On(() => (int)F<System.Collections.ArrayList>(desired, "mAngles")[1]), 178, 182);
        Assert.Equal(4.0, Find("Health").DesiredCredits + Find("Family").DesiredCredits + Find("Work").DesiredCredits + Find("Home").DesiredCredits, 6);
    }

    [Fact]
    public void PreferencesSetTheCreditHalfLifeAndTheBalanceWeight()
    {
        ProgramDriver.Choose(window, "preferencesItem");
        PreferencesDialog dialog = ProgramDriver.Shown<PreferencesDialog>();
        ProgramDriver.OnWindow(dialog, () =>
        {
            // The dialog applies its values on OK; a balance bar at 100 gives a RebalanceWeight of
            // 1.0.
            F<TrackBar>(dialog, "balanceBar").Value = 100;
            F<Life_Balance.Controls.DurationPicker>(dialog, "creditDuration").Duration = TimeSpan.FromDays(7);
            F<Button>(dialog, "okBtn").PerformClick();
        });
        ProgramDriver.WaitFor(() => plan.RebalanceWeight == 1.0);
        Assert.Equal(TimeSpan.FromDays(7), plan.CreditHalfLife);
    }

    [Fact]
    public void PurgeRemovesOldCompletedTasksAndCannotBeUndone()
    {
        Wish answer = Find("Answer e-mail");
        Perform(new CheckBoxAction(plan, answer));
        // Done 40 days ago, past the 30 days entered in the dialog, so the purge removes it.
        Perform(new SetWishLastDoneAction(answer, DateTime.Now.AddDays(-40)));
        ProgramDriver.Choose(window, "purgeItem");
        PurgeDialog dialog = ProgramDriver.Shown<PurgeDialog>();
        ProgramDriver.OnWindow(dialog, () =>
        {
            F<TextBox>(dialog, "daysBox").Text = "30";
            F<Button>(dialog, "purgeBtn").PerformClick();
        });
        ProgramDriver.WaitFor(() => Find("Answer e-mail") == null);
        // After the purge no action name is left on the undo queue, so earlier changes cannot be
        // undone either.
        Assert.Null(On(() => plan.ActionQueue.CurrentUndoActionName));
    }
}
