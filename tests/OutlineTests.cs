/*
 * Tasks in the outline: the outline's
 * actions on a document of sample data through its undo queue, the rules of sections and levels
 * they rest on, and the same jobs from the main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>
/// The tests above the divider drive a DesktopContext directly through Perform and its ActionQueue,
/// without a window. Those below it drive a window through ProgramDriver, calling its private
/// handlers by reflection on the window's thread.
/// </summary>
public class OutlineTests
{
    /// <summary>
    /// Sample data: Health (Exercise, Cook a healthy dinner), Family (Call parents, Plan a weekend
    /// trip), Work (Answer e-mail, Finish the report), Home (Water the plants).
    /// </summary>
    static DesktopContext Sample()
    {
        DesktopContext document = new DesktopContext();
        document.CreateInitialData();
        return document;
    }

    /// <summary>The existing tasks in outline order, each after a '>' per level below the top.</summary>
    static string Outline(Context document)
    {
        var names = new List<string>();
        for (Wish wish = ((DesktopContext)document).FirstExistingWish; wish != null; wish = wish.Next)
        {
            // One '>' is added per level below 1, so the level-2 Exercise becomes ">Exercise". The
            // names are joined by commas, in the form kSample uses.
            names.Add(new string('>', wish.Level - 1) + wish.Name);
        }
        return string.Join(",", names);
    }

    static Wish Named(Context document, string name)
    {
        for (Wish wish = ((DesktopContext)document).FirstExistingWish; wish != null; wish = wish.Next)
        {
            // The first task in outline order with exactly this name is returned; null when there
            // is none.
            if (wish.Name == name) return wish;
        }
        return null;
    }

    static void Select(Context document, string name)
    {
        // Selecting goes through Perform, so each selection is an undoable step that the undo
        // counts in the tests include.
        document.Perform("Select Task", new SelectWishAction(document, Named(document, name)));
    }

    const string kSample = "Health,>Exercise,>Cook a healthy dinner,Family,>Call parents,>Plan a weekend trip,Work,>Answer e-mail,>Finish the report,Home,>Water the plants";

    [Fact]
    public void NewTaskFollowsTheSelectedSectionAndNewSubtaskEndsItsSubtasks()
    {
        DesktopContext document = Sample();
        var created = new List<string>();
        // Each change of existence is logged as the from and to states, cast to ints.
        document.OnChangedWishSectionExistence += (w, from, to) => created.Add((int)from + ">" + (int)to);
        Select(document, "Health");
        // With Health selected, the new top-level task lands after Health's whole section, that
        // is, after Cook a healthy dinner.
        document.Perform("New Task", new NewWishAction(document, "New Task", 0));
        Assert.Equal("New Task", document.SelectedWish.Name);
        Assert.Equal(new[] { "3>0" }, created);  // DoesNotExist (Buffered) to Exists
        Select(document, "Family");
        // A level of 1 makes a subtask at the end of the selected task's subtasks.
        document.ActionQueue.Perform("New Subtask", new NewWishAction(document, "Sub", 1));
        Assert.StartsWith("Health,>Exercise,>Cook a healthy dinner,New Task,Family,>Call parents,>Plan a weekend trip,>Sub,Work", Outline(document));

        // The first undo takes out the subtask, leaving Family selected. The next three undo
        // selecting Family, the new task and selecting Health.
        document.ActionQueue.Undo();
        Assert.Equal("Family", document.SelectedWish.Name);
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        Assert.Equal(kSample, Outline(document));
        // Two redos select Health again and bring back its new task, which ends up selected.
        document.ActionQueue.Redo();
        document.ActionQueue.Redo();
        Assert.StartsWith("Health,>Exercise,>Cook a healthy dinner,New Task,Family", Outline(document));
        Assert.Equal("New Task", document.SelectedWish.Name);
    }

    [Fact]
    public void NewTaskWithNothingSelectedEndsTheOutline()
    {
        DesktopContext document = Sample();
        // With nothing selected, the new task is appended as the last top-level task.
        document.Perform("New Task", new NewWishAction(document, "Last", 1));
        Assert.Equal(kSample + ",Last", Outline(document));
    }

    [Fact]
    public void RenameAndNotesUndoAndRedoTellingTheViews()
    {
        DesktopContext document = Sample();
        Wish wish = Named(document, "Work");
        var told = new List<string>();
        document.OnChangedWishName += w => told.Add(w.Name);
        document.OnChangedWishNotes += w => told.Add(w.Notes);
        document.Perform("Change Task Name", new SetWishNameAction(wish, "Job"));
        document.Perform("Change Task Notes", new SetWishNotesAction(wish, "Mondays"));
        Assert.Equal("Change Task Notes", document.ActionQueue.CurrentUndoActionName);
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        Assert.Equal("Work", wish.Name);
        Assert.Equal("", wish.Notes);
        document.ActionQueue.Redo();
        // Each do, undo and redo tells the views once: rename "Job", notes "Mondays", undo notes
        // "", undo rename "Work", redo rename "Job".
        Assert.Equal(new[] { "Job", "Mondays", "", "Work", "Job" }, told);
    }

    [Fact]
    public void SelectingAndDeselectingUndoToTheFormerSelection()
    {
        DesktopContext document = Sample();
        var log = new List<string>();
        document.OnSelectedWish += w => log.Add("+" + w.Name);
        document.OnDeselectedWish += w => log.Add("-" + w.Name);
        Select(document, "Work");
        Select(document, "Home");
        document.Perform("Deselect", new DeselectAction(document));
        Assert.Null(document.SelectedWish);
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        Assert.Equal("Work", document.SelectedWish.Name);
        // Traced: selecting Work gives +Work; selecting Home gives -Work +Home; deselecting gives
        // -Home; undoing the deselect gives +Home; undoing selecting Home gives -Home +Work.
        Assert.Equal(new[] { "+Work", "-Work", "+Home", "-Home", "+Home", "-Home", "+Work" }, log);
    }

    [Fact]
    public void MovesTakeSubtasksAlongAndUndoPutsThemBack()
    {
        DesktopContext document = Sample();
        Wish family = Named(document, "Family");
        var moved = new List<string>();
        document.OnMovedWishSection += w => moved.Add(w.Name);

        // Family moves above Health, with its two subtasks.
        document.Perform("Move Task Up", new MoveTaskUpAction(family));
        Assert.StartsWith("Family,>Call parents,>Plan a weekend trip,Health,>Exercise", Outline(document));
        // Health becomes the last subtask of Family, and its own subtasks go one level deeper.
        document.Perform("Move Task Right", new MoveTaskRightAction(Named(document, "Health")));
        Assert.StartsWith("Family,>Call parents,>Plan a weekend trip,>Health,>>Exercise,>>Cook a healthy dinner,Work", Outline(document));
        // Call parents swaps with Plan a weekend trip under Family.
        document.Perform("Move Task Down", new MoveTaskDownAction(Named(document, "Call parents")));
        Assert.StartsWith("Family,>Plan a weekend trip,>Call parents,>Health", Outline(document));
        // Plan a weekend trip leaves Family and lands at the top level, after Family's whole
        // section.
        document.Perform("Move Task Left", new MoveTaskLeftAction(Named(document, "Plan a weekend trip")));
        Assert.StartsWith("Family,>Call parents,>Health,>>Exercise,>>Cook a healthy dinner,Plan a weekend trip,Work", Outline(document));
        // Each move tells the views once, naming the task moved.
        Assert.Equal(new[] { "Family", "Health", "Call parents", "Plan a weekend trip" }, moved);

        for (int i = 0; i < 4; i++) document.ActionQueue.Undo();
        Assert.Equal(kSample, Outline(document));
        for (int i = 0; i < 4; i++) document.ActionQueue.Redo();
        Assert.StartsWith("Family,>Call parents,>Health,>>Exercise,>>Cook a healthy dinner,Plan a weekend trip,Work", Outline(document));
    }

    [Fact]
    public void WhatCanMoveWhere()
    {
        DesktopContext document = Sample();
        Wish health = Named(document, "Health"), home = Named(document, "Home"), exercise = Named(document, "Exercise");
        // Health comes first and sits at the top level, so it can go neither up, nor left, nor
        // right under a previous sibling.
        Assert.False(MoveTaskUpAction.CanDo(health));
        Assert.False(MoveTaskLeftAction.CanDo(health));
        Assert.False(MoveTaskRightAction.CanDo(health));
        Assert.False(MoveTaskDownAction.CanDo(home));
        // A first subtask cannot move up and a last one cannot move down. A subtask can move left
        // out of its parent.
        Assert.False(MoveTaskUpAction.CanDo(exercise));
        Assert.False(MoveTaskDownAction.CanDo(Named(document, "Cook a healthy dinner")));
        Assert.True(MoveTaskDownAction.CanDo(exercise) && MoveTaskLeftAction.CanDo(exercise));
        Assert.False(MoveTaskUpAction.CanDo(null));

        // A deleted sibling is passed over; a section already at the deepest level goes no deeper.
        Select(document, "Family");
        document.Perform("Delete Task", new DeleteWishSectionAction(document));
        // Family is deleted, so Work's previous existing sibling is Health, and Work can move
        // above it.
        Assert.True(MoveTaskUpAction.CanDo(Named(document, "Work")));
        document.Perform("Move Task Up", new MoveTaskUpAction(Named(document, "Work")));
        Assert.StartsWith("Work,>Answer e-mail,>Finish the report,Health", Outline(document));
        Wish deep = health;
        // Each round adds a subtask to the task made in the round before, down to the deepest
        // level allowed.
        for (int level = 2; level <= Context.kMaximumWishLevel; level++)
        {
            Select(document, deep.Name);
            document.Perform("New Subtask", new NewWishAction(document, "L" + level, 1));
            deep = document.SelectedWish;
        }
        Assert.Equal(8, deep.Level);
        Assert.False(MoveTaskRightAction.CanDo(health));
        // L2's section already reaches the deepest level, so moving it right would take its last
        // subtask past the limit.
        Assert.False(MoveTaskRightAction.CanDo(Named(document, "L2")));
        // Cook a healthy dinner can move right under its sibling Exercise.
        Assert.True(MoveTaskRightAction.CanDo(Named(document, "Cook a healthy dinner")));
    }

    [Fact]
    public void DraggingPutsTheSectionAfterTheAncestorAtTheDropLevel()
    {
        DesktopContext document = Sample();
        Wish work = Named(document, "Work"), trip = Named(document, "Plan a weekend trip");
        // Dropped below Exercise as its subtask, then at the top level below Exercise: after Health's section.
        Assert.Equal("Exercise", Named(document, "Exercise").CorrectDropPosition(work, 3).Name);
        Wish after = Named(document, "Exercise").CorrectDropPosition(work, 1);
        Assert.Equal("Cook a healthy dinner", after.Name);
        // MoveTaskAction puts the dragged section after the given task at the given level.
        document.Perform("Drag Task", new MoveTaskAction(document, work, after, 1));
        Assert.StartsWith("Health,>Exercise,>Cook a healthy dinner,Work,>Answer e-mail,>Finish the report,Family", Outline(document));
        // The last subtask dragged out to the top level lands after its parent, passing over itself.
        Assert.Equal("Call parents", Named(document, "Call parents").CorrectDropPosition(trip, 1).Name);
        // Because Plan a weekend trip is Family's last subtask, the drop point is Call parents.
        document.Perform("Drag Task", new MoveTaskAction(document, trip, Named(document, "Call parents"), 1));
        Assert.EndsWith("Family,>Call parents,Plan a weekend trip,Home,>Water the plants", Outline(document));
        // A null drop point puts Home's section at the start of the outline.
        document.Perform("Drag Task", new MoveTaskAction(document, Named(document, "Home"), null, 1));
        Assert.StartsWith("Home,>Water the plants,Health", Outline(document));
        // One undo per drag restores the sample.
        for (int i = 0; i < 3; i++) document.ActionQueue.Undo();
        Assert.Equal(kSample, Outline(document));
    }

    [Fact]
    public void OutlineOpensCollapsedAndTheTrianglesOpenOneSection()
    {
        DesktopContext document = Sample();
        WishVisibility visibility = new WishVisibility(document);
        VisibleWishCursor cursor = new VisibleWishCursor(document, 8, visibility);
        int changes = 0;
        cursor.OnCursorChanged += () => changes++;
        // The cursor starts with only the four top-level tasks shown.
        Assert.Equal(4, cursor.Count);
        Assert.True(cursor.DisplayCollapsed(Named(document, "Health")));
        // A copy kept for undo leaves the outline as it is.
        WishVisibility copy = new WishVisibility(document);
        // Copying into a separate visibility leaves this cursor unchanged, so no change is
        // reported.
        copy.CopyFrom(visibility);
        Assert.Equal(0, changes);

        // CollapseExpand returns true when the task has children. Health's two children are shown:
        // 4 + 2 = 6.
        Assert.True(visibility.CollapseExpand(Named(document, "Health")));
        Assert.Equal(6, cursor.Count);
        // Exercise has no children, so nothing changes and false is returned.
        Assert.False(visibility.CollapseExpand(Named(document, "Exercise")));
        visibility.ExpandAll();
        Assert.Equal(11, cursor.Count);
        visibility.CopyFrom(copy);
        Assert.Equal(4, cursor.Count);
        // Three changes are reported: expanding Health, ExpandAll, and CopyFrom restoring the
        // collapsed outline.
        Assert.Equal(3, changes);
    }

    [Fact]
    public void CheckingATaskEarnsCreditAndUndoRestoresItsSchedule()
    {
        DesktopContext document = Sample();
        Wish exercise = Named(document, "Exercise");
        DateTime scheduled = exercise.WishScheduledTime;
        // The check box action marks the task done, earns credit and moves its scheduled time.
        document.Perform("Check Box", new CheckBoxAction(document, exercise));
        Assert.True(exercise.WishIsDone);
        Assert.True(exercise.TotalActualCredits(DateTime.Now) > 0);
        Assert.NotEqual(scheduled, exercise.WishScheduledTime);
        document.ActionQueue.Undo();
        Assert.False(exercise.WishIsDone);
        Assert.Equal(0, exercise.TotalActualCredits(DateTime.Now));
        Assert.Equal(scheduled, exercise.WishScheduledTime);
        // After the undo, MinValue means no completion is recorded.
        Assert.Equal(DateTime.MinValue, exercise.MostRecentCompletion);

        document.ActionQueue.Redo();
        DateTime done = exercise.MostRecentCompletion;
        // The same action, performed on a done task, clears it again.
        document.Perform("Mark as Not Done", new CheckBoxAction(document, exercise));
        Assert.False(exercise.WishIsDone);
        document.ActionQueue.Undo();
        // Undoing the clear brings back the completion time that the redo stamped.
        Assert.Equal(done, exercise.MostRecentCompletion);
    }

    [Fact]
    public void DuplicateCopiesTheSectionBelowItAndSelectsTheCopy()
    {
        DesktopContext document = Sample();
        Select(document, "Work");
        // ToggleWishDone runs outside the queue, so Work is done before it is duplicated and the
        // undo does not touch it.
        Named(document, "Work").ToggleWishDone(document);
        var action = new DuplicateWishSectionAction(document);
        document.Perform("Duplicate Task", action);
        // Only the part of the outline from the first "Work" on is compared.
        Assert.StartsWith("Work,>Answer e-mail,>Finish the report,Work,>Answer e-mail,>Finish the report,Home", Outline(document).Substring(Outline(document).IndexOf("Work")));
        Assert.True(action.NewWish == document.SelectedWish);
        // The copy is not done, even though the original is.
        Assert.False(action.NewWish.WishIsDone);
        Assert.NotEqual(Named(document, "Work").ID, action.NewWish.ID);
        // One undo removes the copy and its subtasks and returns the selection to Work.
        document.ActionQueue.Undo();
        Assert.Equal(kSample, Outline(document));
        Assert.Equal("Work", document.SelectedWish.Name);
    }

    [Fact]
    public void DeleteAndArchiveTakeTheSectionOutAndSelectANeighbour()
    {
        DesktopContext document = Sample();
        Wish family = Named(document, "Family");
        Select(document, "Family");
        document.Perform("Delete Task", new DeleteWishSectionAction(document));
        Assert.Equal("Health,>Exercise,>Cook a healthy dinner,Work,>Answer e-mail,>Finish the report,Home,>Water the plants", Outline(document));
        // Deleting a section selects the next top-level task.
        Assert.Equal("Work", document.SelectedWish.Name);
        Assert.False(family.Exists);

        Select(document, "Water the plants");
        document.Perform("Delete Task", new ArchiveWishSectionAction(document));
        // Archiving the only subtask selects its parent, which is left with no existing children.
        Assert.Equal("Home", document.SelectedWish.Name);
        Assert.False(Named(document, "Home").HasExistingChildren());

        // The three undos reverse the archive, selecting Water the plants, and the delete, in that
        // order. The selection of Family is still in place.
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        Assert.Equal(kSample, Outline(document));
        Assert.Equal("Family", document.SelectedWish.Name);
    }

    [Fact]
    public void FindGoesThroughNamesNotesPlacesAndEventsThenComesRound()
    {
        DesktopContext document = Sample();
        Place home = document.GetAlphabeticPlaces()[0];
        document.Perform("Change Task Notes", new SetWishNotesAction(Named(document, "Work"), "plan the week"));
        document.Perform("Change Place Notes", new SetPlaceNotesAction(home, "Keep a plan"));
        document.Perform("Create Event", new CreateAppointmentAction(document, Named(document, "Home"), DateTime.Today, false));
        document.Perform("Change Event Notes", new SetAppointmentNotesAction(document, "plan B"));
        var found = new List<string>();
        // Each entry is a name, then the field as an int, then where the match starts. For
        // example, "Water the plants:110" is field 1 with the match at index 10.
        document.OnSelectedWish += w => found.Add(w.Name + ":" + (int)document.SelectedField + document.SelectedFieldStart);
        document.OnSelectedPlace += p => found.Add(p.Name + ":" + (int)document.SelectedField + document.SelectedFieldStart);
        document.OnSelectedAppointment += (a, time, replica) => found.Add(a.Notes + ":" + (int)document.SelectedField + document.SelectedFieldStart);

        // The first search ignores case and starts afresh. Each "again" search continues from the
        // last match and, after the event notes, comes round to Plan a weekend trip.
        document.Perform("Find", new FindAction(document, "PLAN", false));
        for (int i = 0; i < 5; i++) document.Perform("Find Again", new FindAction(document, "plan", true));
        Assert.Equal(new[] { "Plan a weekend trip:10", "Work:20", "Water the plants:110", "Home:27", "plan B:20", "Plan a weekend trip:10" }, found);
        Assert.Equal(Context.FieldType.NotSpecified, document.SelectedField);
        // Each search is an undoable step: two undos return to the place found earlier.
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        Assert.Equal(home, document.SelectedPlace);

        // A text found nowhere throws NotFound and leaves the selection where it was.
        Assert.Throws<FindAction.NotFound>(() => document.Perform("Find", new FindAction(document, "zebra", false)));
        Assert.Equal(home, document.SelectedPlace);
    }

    // ------------------------------------------------------------------ from the main window

    /// <summary>A window of its own on a new document of sample data, the whole outline shown.</summary>
    static LBForm Window()
    {
        ProgramDriver.Start();
        LBForm window = ProgramDriver.Open(null);
        ProgramDriver.OnWindow(window, () => window.Context.CreateInitialData());
        // The window waits until the outline shows all 11 sample tasks, that is, until the new
        // data has reached the outline.
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => window.WishOutline.WishCursor.Count) == 11);
        return window;
    }

    /// <summary>Closes the window without saving its changes.</summary>
    static void Close(LBForm window)
    {
        // The close is posted to the window's thread, so that this thread stays free to answer the
        // save question with No.
        window.BeginInvoke((MethodInvoker)delegate { window.Close(); });
        ProgramDriver.Answer("save the changes", DialogResult.No);
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window));
    }

    static T Get<T>(object owner, string field)
    {
        return ProgramDriver.Field<T>(owner, field);
    }

    /// <summary>Calls a method of owner, public or not, on the window's thread.</summary>
    static object Call(LBForm window, object owner, string method, params object[] args)
    {
        // The walk goes up the base types with DeclaredOnly, because GetMethod does not return
        // private methods declared on a base class.
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            System.Reflection.MethodInfo info = type.GetMethod(method, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return ProgramDriver.OnWindow(window, () => info.Invoke(owner, args));
            }
        }
        throw new MissingMethodException(method);
    }

    /// <summary>Runs call on the window's thread.</summary>
    static T On<T>(LBForm window, Func<T> call)
    {
        return ProgramDriver.OnWindow(window, call);
    }

    /// <summary>Clicks a widget (Name, Bullet, CheckBox, Note, ColorBar ...) of the task's row in the outline.</summary>
    static void Click(LBForm window, string task, string widget)
    {
        Outline outline = window.WishOutline;
        Wish wish = On(window, () => Named(window.Context, task));
        // WidgetCode is a private nested enum of WishList. It is fetched by reflection so that the
        // widget's name can be parsed into it.
        Type code = typeof(WishList).GetNestedType("WidgetCode", System.Reflection.BindingFlags.NonPublic);
        Rectangle row = (Rectangle)Call(window, outline, "GetWishBounds", wish);
        // GetWidgetBounds writes the widget's rectangle back into its last argument. Invoke copies
        // that into args[3], which is why the array is kept.
        object[] args = { wish, row, Enum.Parse(code, widget), Rectangle.Empty };
        ProgramDriver.OnWindow(window, () => typeof(Outline).GetMethod("GetWidgetBounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(outline, args));
        Rectangle bounds = (Rectangle)args[3];
        // The click is aimed at the centre of the widget, as a down and then an up at the same
        // point.
        var e = new MouseEventArgs(MouseButtons.Left, 1, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2, 0);
        Call(window, outline, "OnMouseDown", e);
        Call(window, outline, "OnMouseUp", e);
    }

    /// <summary>Gives control the focus, as a click would, and waits until the window has moved it.</summary>
    static void Focus(LBForm window, Control control)
    {
        ProgramDriver.OnWindow(window, () => control.Focus());
        ProgramDriver.WaitFor(() => On(window, () => control.Focused));
    }

    static void Key(LBForm window, Control control, Keys keys)
    {
        // Only the control's KeyDown handler gets the key; the window's message loop is bypassed.
        Call(window, control, "OnKeyDown", new KeyEventArgs(keys));
    }

    /// <summary>
    /// Hands control a key (0x100) or character (0x102) as the window's message loop does: the
    /// window may take it first, else the control gets it. Whether the window took it.
    /// </summary>
    static bool Loop(LBForm window, Control control, int message, IntPtr param)
    {
        return On(window, () =>
        {
            // The message is addressed to the control's own handle, so that PreProcessMessage runs
            // the form's and the control's key handling first.
            Message key = Message.Create(control.Handle, message, param, IntPtr.Zero);
            if (control.PreProcessMessage(ref key))
            {
                return true;
            }
            // WndProc is protected, so reflection delivers the message when nothing earlier has
            // taken it.
            typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { key });
            return false;
        });
    }

    /// <summary>The Edit menu's Undo item as the menu shows it when it opens.</summary>
    static string UndoItem(LBForm window)
    {
        // The popup handler refreshes the Undo item's text, as opening the Edit menu would.
        Call(window, window, "editMenu_Popup", window, EventArgs.Empty);
        return On(window, () => Get<MenuItem>(window, "undoMenuItem").Text);
    }

    static void Choose(LBForm window, string item)
    {
        // The test waits until the queue's serial number moves, which shows that the item
        // performed its action. Items that perform no action go through ProgramDriver.Choose
        // directly.
        int serial = On(window, () => window.Context.ActionQueue.CurrentSerialNumber);
        ProgramDriver.Choose(window, item);
        ProgramDriver.WaitFor(() => On(window, () => window.Context.ActionQueue.CurrentSerialNumber) != serial);
    }

    static string Selected(LBForm window)
    {
        return On(window, () => window.Context.SelectedWish == null ? null : window.Context.SelectedWish.Name);
    }

    [Fact]
    public void NewTaskOpensItsNameAndTypingRenamesItInOneUndoableStep()
    {
        LBForm window = Window();
        ProgramDriver.OnWindow(window, () => Select(window.Context, "Work"));
        // With Work selected, the new task lands after Work's section, before Home.
        Choose(window, "taskItem");
        Assert.Equal("New Task", Selected(window));
        Assert.Contains("Finish the report,New Task,Home", On(window, () => Outline(window.Context)));
        Outline outline = window.WishOutline;
        AutosizeTextBox box = Get<AutosizeTextBox>(outline, "editBox");
        Assert.True(On(window, () => box.Visible && box.Focused));

        // G goes to the name editor as a key first. The text is then set and Enter commits it as
        // one rename.
        Key(window, box, Keys.G);
        ProgramDriver.OnWindow(window, () => box.Text = "Groceries");
        Key(window, box, Keys.Enter);
        ProgramDriver.WaitFor(() => Selected(window) == "Groceries");
        Assert.EndsWith("Change Task Name", UndoItem(window));
        // Two undos take back the rename and then the new task, leaving Work selected.
        Choose(window, "undoMenuItem");
        Choose(window, "undoMenuItem");
        Assert.Null(On(window, () => Named(window.Context, "New Task")));
        Assert.Equal("Work", Selected(window));
        Close(window);
    }

    [Fact]
    public void EnterEndsTheNameEditWithTheTypedNameEscWithTheOldAndTheListKeepsTheKeys()
    {
        LBForm window = Window();
        Outline outline = window.WishOutline;
        AutosizeTextBox box = Get<AutosizeTextBox>(outline, "editBox");
        Click(window, "Work", "Name");
        ProgramDriver.OnWindow(window, () => box.SelectAll());
        // Press sends both the key and its character. With the whole name selected, J replaces it.
        ProgramDriver.Press(box, Keys.J, 'J');
        ProgramDriver.Press(box, Keys.Enter, '\r');
        Assert.Equal("J", Selected(window));
        Assert.True(On(window, () => !box.Visible && outline.Focused));

        Click(window, "J", "Name");
        ProgramDriver.Press(box, Keys.X, 'X');
        // Escape throws away the typed X, so the name stays J.
        ProgramDriver.Press(box, Keys.Escape, '\x1b');
        Assert.Equal("J", Selected(window));
        Assert.True(On(window, () => !box.Visible && outline.Focused));
        Close(window);
    }

    [Fact]
    public void ShiftEnterInTheNameEditorAddsTheNextTaskWithItsNameOpen()
    {
        LBForm window = Window();
        AutosizeTextBox box = Get<AutosizeTextBox>(window.WishOutline, "editBox");
        Click(window, "Exercise", "Name");
        // Shift+Enter commits the name and adds a sibling after Exercise, with its name editor
        // open.
        ProgramDriver.Press(box, Keys.Enter | Keys.Shift, '\r');
        Assert.Equal("New Task", Selected(window));
        Assert.Equal("New Task", On(window, () => box.Visible ? box.Text : null));
        Assert.Contains(">Exercise,>New Task,>Cook", On(window, () => Outline(window.Context)));
        Close(window);
    }

    [Fact]
    public void TaskDetailsNameAndNotesAreEditedAndClearedFromTheEditMenu()
    {
        LBForm window = Window();
        var details = Get<Life_Balance.Controls.TaskDetails>(window, "taskDetails");
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Work")));
        TextBoxBase name = Get<TextBoxBase>(details, "nameBox"), notes = Get<TextBoxBase>(details, "notebox");
        TabControl tabs = Get<TabControl>(details, "detailsTabs");
        Focus(window, name);
        Key(window, name, Keys.S);
        // Opening the Note tab puts the caret in the notes, which finishes the name.
        ProgramDriver.OnWindow(window, () => { name.Text = "Job"; tabs.SelectedTab = Get<TabPage>(details, "noteTab"); });
        ProgramDriver.WaitFor(() => Selected(window) == "Job");
        Key(window, notes, Keys.M);
        // Going back to the first tab and focusing the name ends the notes edit, which commits
        // them.
        ProgramDriver.OnWindow(window, () => { notes.Text = "Mondays"; tabs.SelectedIndex = 0; });
        Focus(window, name);
        ProgramDriver.WaitFor(() => On(window, () => window.Context.SelectedWish.Notes) == "Mondays");
        Assert.EndsWith("Change Task Notes", UndoItem(window));

        ProgramDriver.OnWindow(window, () => tabs.SelectedTab = Get<TabPage>(details, "noteTab"));
        ProgramDriver.WaitFor(() => On(window, () => notes.Focused));
        // Selecting all performs no action, so it goes through ProgramDriver.Choose directly.
        // Clearing is the step that is undone below.
        ProgramDriver.Choose(window, "allItem");
        Choose(window, "clearItem");
        ProgramDriver.OnWindow(window, () => tabs.SelectedIndex = 0);
        Focus(window, name);
        ProgramDriver.WaitFor(() => On(window, () => window.Context.SelectedWish.Notes) == "");
        Choose(window, "undoMenuItem");
        Assert.Equal("Mondays", On(window, () => notes.Text));
        Close(window);
    }

    [Fact]
    public void ClicksAndArrowsSelectAndTheIconsLeadToDetailsParentPlaceAndRow()
    {
        LBForm window = Window();
        Outline outline = window.WishOutline;
        var details = Get<Life_Balance.Controls.TaskDetails>(window, "taskDetails");
        TabControl tabs = Get<TabControl>(details, "detailsTabs");
        Click(window, "Call parents", "ColorBar");
        Assert.Equal("Call parents", Selected(window));
        Key(window, outline, Keys.Down);
        Assert.Equal("Plan a weekend trip", Selected(window));
        Choose(window, "selectPreviousItem");
        Assert.Equal("Call parents", Selected(window));

        // Exercise is given notes, so its row shows a Note widget to click.
        ProgramDriver.OnWindow(window, () => window.Context.Perform("Notes", new SetWishNotesAction(Named(window.Context, "Exercise"), "stretch")));
        Click(window, "Exercise", "Note");
        Assert.Equal("Exercise", Selected(window));
        Assert.Equal("noteTab", On(window, () => tabs.SelectedTab.Name));
        Click(window, "Finish the report", "DueDate");
        Assert.Equal("timeTab", On(window, () => tabs.SelectedTab.Name));

        // The parent icon of Finish the report selects Work.
        Call(window, details, "toParentIcon_Click", details, EventArgs.Empty);
        Assert.Equal("Work", Selected(window));
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Cook a healthy dinner")));
        // The place icon of Cook a healthy dinner selects the place named Home.
        Call(window, details, "toPlaceIcon_Click", details, EventArgs.Empty);
        Assert.Equal("Home", On(window, () => window.Context.SelectedPlace.Name));

        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Water the plants")));
        Choose(window, "CollapseAll");
        // With the outline collapsed, releasing the mouse on the task icon brings Water the plants
        // back into view.
        Call(window, details, "taskProxy_MouseUp", details, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        Assert.True(On(window, () => outline.WishCursor.Contains(Named(window.Context, "Water the plants"))));
        Close(window);
    }

    [Fact]
    public void MenuKeysAndDraggingMoveTasksWithTheirSubtasks()
    {
        LBForm window = Window();
        Outline outline = window.WishOutline;
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Family")));
        // Family moves below Work's section.
        Choose(window, "moveDownMenuItem");
        Assert.Contains("Work,>Answer e-mail,>Finish the report,Family,>Call parents,>Plan a weekend trip,Home", On(window, () => Outline(window.Context)));
        // Ctrl+Alt+Right moves Family under Work, one level deeper with its subtasks.
        Key(window, outline, Keys.Control | Keys.Alt | Keys.Right);
        Assert.Contains("Work,>Answer e-mail,>Finish the report,>Family,>>Call parents,>>Plan a weekend trip,Home", On(window, () => Outline(window.Context)));
        Assert.EndsWith("Move Task Right", UndoItem(window));

        // Home dragged by its bullet below Cook a healthy dinner, at the top level.
        Rectangle row = (Rectangle)Call(window, outline, "GetWishBounds", On(window, () => Named(window.Context, "Cook a healthy dinner")));
        // DragEventArgs takes screen coordinates, so the drop point is converted from the
        // outline's.
        Point at = On(window, () => outline.PointToScreen(new Point(10, row.Y + row.Height / 2)));
        Call(window, outline, "OnDragDrop", new DragEventArgs(new DataObject(On(window, () => Named(window.Context, "Home"))), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move));
        Assert.StartsWith("Health,>Exercise,>Cook a healthy dinner,Home,>Water the plants,Work", On(window, () => Outline(window.Context)));
        Assert.EndsWith("Drag Task", UndoItem(window));
        Close(window);
    }

    [Fact]
    public void DraggingTheTaskIconOfTheDetailsIntoTheOutlineMovesTheTask()
    {
        LBForm window = Window();
        Outline outline = window.WishOutline;
        var details = Get<Life_Balance.Controls.TaskDetails>(window, "taskDetails");
        Wish home = On(window, () => Named(window.Context, "Home"));
        ProgramDriver.OnWindow(window, () => window.SelectWish(home));
        Rectangle row = (Rectangle)Call(window, outline, "GetWishBounds", On(window, () => Named(window.Context, "Plan a weekend trip")));
        Point at = On(window, () => outline.PointToScreen(new Point(10, row.Y + row.Height / 2)));
        bool accepted = false;
        ProgramDriver.OnWindow(window, () => outline.GiveFeedback += delegate { accepted = true; });
        // Under Mono the drag often ends before its drop arrives: here it ends as soon as the
        // outline has accepted it, and the drop comes afterwards.
        ProgramDriver.OnWindow(window, () => outline.QueryContinueDrag += (sender, e) => { if (accepted) e.Action = DragAction.Cancel; });

        // The pointer leaves the icon with the button down, which starts the drag, and moves over
        // the outline.
        System.Reflection.MethodInfo leave = details.GetType().GetMethod("taskProxy_MouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The call is posted, because the drag runs its own loop until it ends, and the test
        // thread has to move the pointer meanwhile.
        window.BeginInvoke((MethodInvoker)delegate { leave.Invoke(details, new object[] { details, new MouseEventArgs(MouseButtons.Left, 1, -5, -5, 0) }); });
        int step = 0;
        // The pointer shifts by a pixel each round, so that move events keep coming until the
        // outline has accepted the drag and cleared its dragged task.
        ProgramDriver.WaitFor(() => { ProgramDriver.OnWindow(window, () => Cursor.Position = new Point(at.X, at.Y + step++ % 2)); return accepted && Get<Wish>(outline, "mDraggedWish") == null; });
        // The drop is delivered directly, with Home as the data, at the middle of the Plan a
        // weekend trip row.
        Call(window, outline, "OnDragDrop", new DragEventArgs(new DataObject(home), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move));
        Assert.Contains("Family,>Call parents,>Plan a weekend trip,Home,>Water the plants,Work", On(window, () => Outline(window.Context)));
        Assert.EndsWith("Drag Task", UndoItem(window));
        Close(window);
    }

    [Fact]
    public void CollapseExpandAllAndTheTrianglesShowTheOutline()
    {
        LBForm window = Window();
        Outline outline = window.WishOutline;
        Choose(window, "CollapseAll");
        Assert.Equal(4, On(window, () => outline.WishCursor.Count));
        // The bullet click shows Family's two subtasks: 4 + 2 = 6.
        Click(window, "Family", "Bullet");
        Assert.Equal(6, On(window, () => outline.WishCursor.Count));
        // The click enters the list, which selects its first task; the triangle selects nothing.
        Assert.Equal("Health", Selected(window));
        Choose(window, "ExpandAll");
        Assert.Equal(11, On(window, () => outline.WishCursor.Count));
        // Expanding is an undoable step, so the undo returns to the six rows shown before
        // ExpandAll.
        Choose(window, "undoMenuItem");
        Assert.Equal(6, On(window, () => outline.WishCursor.Count));
        // Refresh repaints the outline at once.
        ProgramDriver.OnWindow(window, () => outline.Refresh());
        Close(window);
    }

    [Fact]
    public void AShortcutActsOnTheEnablingItsMenuWouldShowNow()
    {
        LBForm window = Window();
        Outline outline = window.WishOutline;
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Exercise")));
        // The Task menu's enabling is computed with Exercise selected, and then the selection
        // moves to Health.
        Call(window, window, "taskMenu_Popup", window, EventArgs.Empty);
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Health")));
        // F7 (Collapse) goes down in the outline as the window's message loop hands it a key.
        Assert.True(Loop(window, outline, 0x100, (IntPtr)Keys.F7));
        // The collapse acts on Health as it is selected now, hiding its two subtasks: 11 - 2 = 9.
        Assert.Equal(9, On(window, () => outline.WishCursor.Count));
        Close(window);
    }

    [Fact]
    public void DelInATextBoxEditsTheTextAndLeavesTheTask()
    {
        LBForm window = Window();
        TextBoxBase name = Get<TextBoxBase>(Get<Life_Balance.Controls.TaskDetails>(window, "taskDetails"), "nameBox");
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Exercise")));
        Focus(window, name);
        // The Edit menu's enabling is computed while the name box has the focus.
        Call(window, window, "editMenu_Popup", window, EventArgs.Empty);
        // Del goes down at the start of the name as the window's message loop hands it a key.
        ProgramDriver.OnWindow(window, () => name.Select(0, 0));
        Loop(window, name, 0x100, (IntPtr)Keys.Delete);
        // Del removes the first character of the name and leaves the task in place.
        Assert.Equal("xercise", On(window, () => name.Text));
        Assert.NotNull(On(window, () => Named(window.Context, "Exercise")));
        Close(window);
    }

    [Fact]
    public void AMnemonicReachesAShownControlInTheDetailsAndLeavesTheHiddenEventDetails()
    {
        LBForm window = Window();
        Life_Balance.Controls.TaskDetails details = Get<Life_Balance.Controls.TaskDetails>(window, "taskDetails");
        TrackBar importance = Get<TrackBar>(details, "importanceBar");
        CheckBox time = Get<CheckBox>(Get<AppointmentDetails>(window, "appointmentDetails"), "timeCheck");
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(window.Context, "Exercise")));
        Focus(window, importance);
        bool wasChecked = On(window, () => time.Checked);
        Assert.False(On(window, () => time.Visible));
        // 't' of the event details' "&Time:" comes to the slider as the window's message loop hands it a character.
        Loop(window, importance, 0x102, (IntPtr)'t');
        // The time check box is hidden, so its mnemonic leaves it unchanged.
        Assert.Equal(wasChecked, On(window, () => time.Checked));
        // 'p' of the task details' "&Place:" moves to the place box beside it.
        Loop(window, importance, 0x102, (IntPtr)'p');
        Assert.True(On(window, () => Get<ComboBox>(details, "placePopup").Focused));
        Close(window);
    }

    [Fact]
    public void SpaceTheCheckBoxAndTheMenuMarkTasksDone()
    {
        LBForm window = Window();
        LifeBalanceDocument document = window.Context;
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(document, "Call parents")));
        // Space in the outline ticks the selected task, Call parents.
        Key(window, window.WishOutline, Keys.Space);
        Assert.True(On(window, () => Named(document, "Call parents").WishIsDone));
        Click(window, "Answer e-mail", "CheckBox");
        Assert.True(On(window, () => Named(document, "Answer e-mail").WishIsDone));
        Choose(window, "completeMenuItem");
        // Clicking the check box leaves Call parents selected, so the menu item clears that task
        // again.
        Assert.False(On(window, () => Named(document, "Call parents").WishIsDone));
        Assert.EndsWith("Mark as Not Done", UndoItem(window));
        Close(window);
    }

    [Fact]
    public void DuplicateDeleteAndDeleteInTheListWorkOnTheSelectedSection()
    {
        LBForm window = Window();
        LifeBalanceDocument document = window.Context;
        ProgramDriver.OnWindow(window, () => window.SelectWish(Named(document, "Family")));
        Choose(window, "duplicateItem");
        Assert.Contains("Family,>Call parents,>Plan a weekend trip,Family,>Call parents,>Plan a weekend trip,Work", On(window, () => Outline(document)));
        Assert.EndsWith("Duplicate Task", UndoItem(window));
        // Duplicating selected the copy, so deleting takes out the copy and leaves one Family.
        Choose(window, "deleteItem");
        Assert.Contains("Family,>Call parents,>Plan a weekend trip,Work", On(window, () => Outline(document)));
        Wish home = On(window, () => Named(document, "Home"));
        ProgramDriver.OnWindow(window, () => window.SelectWish(home));
        // Del in the outline deletes the selected section.
        Key(window, window.WishOutline, Keys.Delete);
        Assert.False(On(window, () => home.Exists));
        Assert.EndsWith("Delete Task", UndoItem(window));
        Close(window);
    }

    [Fact]
    public void FindSelectsTheTaskWithTheTextAndSaysWhenThereIsNone()
    {
        LBForm window = Window();
        // Find is private. It takes the text, the action's name, and whether to continue from the
        // last match.
        System.Reflection.MethodInfo find = typeof(LBForm).GetMethod("Find", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        ProgramDriver.OnWindow(window, () => find.Invoke(window, new object[] { "REPORT", "Find", false }));
        Assert.Equal("Finish the report", Selected(window));
        // The search ignores case, and the match is selected in the name box in the task's own
        // letters.
        Assert.Equal("report", On(window, () => Get<TextBoxBase>(Get<Life_Balance.Controls.TaskDetails>(window, "taskDetails"), "nameBox").SelectedText));
        // The call is posted, because a failed search shows a message box. Answer closes it with
        // OK and returns its text.
        window.BeginInvoke((MethodInvoker)delegate { find.Invoke(window, new object[] { "zebra", "Find Again", true }); });
        Assert.Contains("\"zebra\" was not found", ProgramDriver.Answer("zebra", DialogResult.OK));
        Assert.Equal("Finish the report", Selected(window));
        Close(window);
    }
}
