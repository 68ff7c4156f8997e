/*
 * Places: the place actions on a document of sample
 * data through its undo queue, the opening-hours rules, and the same jobs from the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Life_Balance;
using Life_Balance.Controls;
using RenreVo;
using Xunit;

/// <summary>
/// Tests in two groups: the first drives place actions straight on a sample document and checks
/// results, events and undo; the second opens a real main window and reaches the same actions
/// through its controls and dialogs.
/// </summary>
public class PlacesTests
{
    /// <summary>A document of sample data: the place Home, with two tasks done there.</summary>
    static DesktopContext Sample()
    {
        // CreateInitialData fills the new document; the tests below depend on it holding the place
        // Home with the tasks "Cook a healthy dinner" and "Water the plants", and a first task
        // "Health" at Place.Anywhere.
        DesktopContext document = new DesktopContext();
        document.CreateInitialData();
        return document;
    }

    static Place Named(Context document, string name)
    {
        // Returns null when no place has that name, which the tests use to check that a place is
        // gone; with duplicate names it returns the first in alphabetical order.
        return document.GetAlphabeticPlaces().FirstOrDefault(p => p.Name == name);
    }

    /// <summary>The names of the tasks done at place, in outline order.</summary>
    static List<string> TasksAt(DesktopContext document, Place place)
    {
        var tasks = new List<string>();
        // Walks the outline as a linked list from FirstExistingWish through Next, comparing each
        // task's place with ==, so the list keeps outline order.
        for (Wish wish = document.FirstExistingWish; wish != null; wish = wish.Next)
        {
            if (wish.Place == place) tasks.Add(wish.Name);
        }
        return tasks;
    }

    [Fact]
    public void NewPlaceIsListedInOrderAndSelectedUndoTakesItOutRedoBringsItBack()
    {
        DesktopContext document = Sample();
        var created = new List<string>();
        // The handler fires once when the action is performed and again on redo, so the list
        // should end with two entries.
        document.OnCreatedPlace += p => created.Add(p.Name);
        document.Perform("New Place", new NewPlaceAction(document));
        Place place = document.SelectedPlace;
        Assert.Equal(new[] { "Home", "New Place" }, document.GetAlphabeticPlaces().Select(p => p.Name));
        Assert.Equal("New Place", place.Name);

        // Undo removes the place and also clears the selection, which was empty before the action.
        document.ActionQueue.Undo();
        Assert.Null(Named(document, "New Place"));
        Assert.Null(document.SelectedPlace);
        // Redo brings back the same Place object, not a new one with the same name.
        document.ActionQueue.Redo();
        Assert.Equal(place, Named(document, "New Place"));
        Assert.Equal(new[] { "New Place", "New Place" }, created);
    }

    [Fact]
    public void PlaceNamedInTaskDetailsIsCreatedWithoutTakingTheSelection()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        document.Perform("Select Place", new SelectPlaceAction(document, home));
        // Creating with an explicit name, through the queue, must not move the selection off Home.
        document.ActionQueue.Perform("Create Place", new NewPlaceAction(document, "Office"));
        Assert.NotNull(Named(document, "Office"));
        Assert.Equal(home, document.SelectedPlace);
    }

    [Fact]
    public void RenameTellsTheViewsAndUndoSelectsAndRestoresTheName()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        var log = new List<string>();
        document.OnRenamingPlace += (p, name) => log.Add(p.Name + ">" + name);
        document.OnRenamedPlace += p => log.Add(p.Name);
        // Renaming raises OnRenamingPlace with the old name and the new one, then OnRenamedPlace
        // once the name has changed.
        document.Perform("Change Place Name", new SetPlaceNameAction(home, "Apartment"));
        Assert.Equal("Apartment", home.Name);

        // An unrelated action is queued on top so that the rename must be undone second; undoing
        // it also selects Home again, even though the place created meanwhile came later.
        document.Perform("New Place", new NewPlaceAction(document));
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        Assert.Equal("Home", home.Name);
        Assert.Equal(home, document.SelectedPlace);
        // The undo raises the same pair of events in the other direction: Apartment becomes Home.
        Assert.Equal(new[] { "Home>Apartment", "Apartment", "Apartment>Home", "Home" }, log);
    }

    [Fact]
    public void DuplicateCopiesNameNotesHoursAndIncludesAndIsSelected()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        document.Perform("New Place", new NewPlaceAction(document, "Garden"));
        Place garden = Named(document, "Garden");
        document.Perform("Add Included Place", new SetIncludedPlaceAction(home, garden, true));
        document.Perform("Change Place Notes", new SetPlaceNotesAction(home, "keys under the mat"));
        Hours hours = new Hours();
        // Closes slots 0 to 15 inclusive on days 0 to 6, so on day 3 slot 15 is closed and slot
        // 16, the first after the range, is open.
        hours.SetSlots(0, 6, 0, 15, false);
        document.Perform("Change Hours", new SetPlaceHoursAction(home, hours));

        // The copy takes the name "Home" unchanged, so two places share that name; the copy is
        // read from the selection because Named cannot tell the two apart.
        document.Perform("Duplicate Place", new DuplicatePlaceAction(document, home));
        Place copy = document.SelectedPlace;
        Assert.NotEqual(home, copy);
        Assert.Equal("Home", copy.Name);
        Assert.Equal("keys under the mat", copy.Notes);
        Assert.False(copy.Hours.IsOpenAt(3, 15));
        Assert.True(copy.Hours.IsOpenAt(3, 16));
        Assert.True(copy.IncludesPlace(garden));
        document.ActionQueue.Undo();
        // After undo only one place named Home is left, the original.
        Assert.Single(document.GetAlphabeticPlaces(), p => p.Name == "Home");
    }

    [Fact]
    public void DeletedPlaceHandsItsTasksToTheReplacementAndLeavesItsIncludersUndoGivesThemBack()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        document.Perform("New Place", new NewPlaceAction(document, "House"));
        Place house = Named(document, "House");
        // House now includes Home, so deleting Home must also take it out of House's included
        // places.
        document.Perform("Add Included Place", new SetIncludedPlaceAction(house, home, true));
        List<string> tasks = TasksAt(document, home);
        Assert.Equal(new[] { "Cook a healthy dinner", "Water the plants" }, tasks);
        var log = new List<string>();
        document.OnDeletingPlace += (old, replacement) => log.Add("deleting " + old.Name + ">" + replacement.Name);
        document.OnDeletedPlace += (old, replacement) => log.Add("deleted " + old.Name + ">" + replacement.Name);
        document.OnChangedWishPlace += w => log.Add(w.Name);

        document.Perform("Select Place", new SelectPlaceAction(document, home));
        // The action deletes the selected place, Home; its argument, House, is the replacement
        // that takes over Home's tasks.
        document.ActionQueue.Perform("Delete Place", new DeletePlaceAction(document, house));
        Assert.Null(Named(document, "Home"));
        Assert.Null(document.SelectedPlace);
        Assert.Equal(tasks, TasksAt(document, house));
        Assert.False(house.IncludesPlace(home));
        // Events come in this order: one deleting event, one wish-place change per moved task in
        // outline order, then one deleted event.
        Assert.Equal(new[] { "deleting Home>House", "Cook a healthy dinner", "Water the plants", "deleted Home>House" }, log);

        // Undo moves both tasks back to Home, adds Home back to House's included places and
        // selects Home again.
        document.ActionQueue.Undo();
        Assert.Equal(tasks, TasksAt(document, home));
        Assert.True(house.IncludesPlace(home));
        Assert.Equal(home, document.SelectedPlace);
    }

    [Fact]
    public void DeletingWithNoReplacementMovesTheTasksAnywhere()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        int anywhere = TasksAt(document, Place.Anywhere).Count;
        document.Perform("Select Place", new SelectPlaceAction(document, home));
        // A null replacement sends the deleted place's tasks to Place.Anywhere: here the two Home
        // tasks, so the count rises by 2.
        document.Perform("Delete Place", new DeletePlaceAction(document, null));
        Assert.Equal(anywhere + 2, TasksAt(document, Place.Anywhere).Count);
    }

    [Fact]
    public void IncludedPlacesHoursAndNotesChangeWithTheirEventsAndUndo()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        document.Perform("New Place", new NewPlaceAction(document, "Kitchen"));
        Place kitchen = Named(document, "Kitchen");
        var log = new List<string>();
        document.OnChangedIncludedPlaces += p => log.Add("includes " + p.Name);
        document.OnChangedPlaceHours += p => log.Add("hours " + p.Name);
        document.OnChangedPlaceNotes += p => log.Add("notes " + p.Name);

        document.Perform("Add Included Place", new SetIncludedPlaceAction(home, kitchen, true));
        Assert.True(home.IncludesPlace(kitchen));
        // Inclusion goes one way only: Home including Kitchen does not make Kitchen include Home.
        Assert.False(kitchen.IncludesPlace(home));
        Hours closed = new Hours();
        closed.SetSlots(0, 6, 0, 47, false);
        var action = new SetPlaceHoursAction(home, closed);
        // The action was built before this change to the same Hours object, and the check below
        // shows Home still ends up always closed, so the action keeps the hours as they were when
        // it was created.
        closed.SetSlots(0, 0, 0, 0, true);
        document.Perform("Change Hours", action);
        Assert.True(home.Hours.AlwaysClosed());
        document.Perform("Change Place Notes", new SetPlaceNotesAction(home, "note"));

        // Three undos take back notes, hours and inclusion, last first, each raising its event
        // again; this leaves Home with empty notes and always open, as the sample data has it.
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        document.ActionQueue.Undo();
        Assert.Equal("", home.Notes);
        Assert.True(home.Hours.AlwaysOpen());
        Assert.False(home.IncludesPlace(kitchen));
        Assert.Equal(new[] { "includes Home", "hours Home", "notes Home", "notes Home", "hours Home", "includes Home" }, log);
    }

    [Fact]
    public void TaskPlaceChangesAndUndoes()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        Wish task = document.FirstExistingWish;
        var changed = new List<string>();
        document.OnChangedWishPlace += w => changed.Add(w.Name);
        document.Perform("Change Place", new SetWishPlaceAction(task, home));
        Assert.Equal(home, task.Place);
        document.ActionQueue.Undo();
        // The sample's first task, Health, starts at Place.Anywhere, and undo puts it back there;
        // the event fires on do and on undo.
        Assert.Equal(Place.Anywhere, task.Place);
        Assert.Equal(new[] { "Health", "Health" }, changed);
    }

    [Fact]
    public void SelectPlaceUndoSelectsThePlaceBefore()
    {
        DesktopContext document = Sample();
        Place home = Named(document, "Home");
        document.Perform("New Place", new NewPlaceAction(document, "Office"));
        document.Perform("Select Place", new SelectPlaceAction(document, home));
        document.Perform("Select Place", new SelectPlaceAction(document, Named(document, "Office")));
        // Each select action remembers the selection before it: undoing the second brings back
        // Home, undoing the first brings back null.
        document.ActionQueue.Undo();
        Assert.Equal(home, document.SelectedPlace);
        document.ActionQueue.Undo();
        // Ending at null also shows that creating Office by name left the selection empty.
        Assert.Null(document.SelectedPlace);
    }

    [Fact]
    public void HoursStartOpenAndSetClearAndTestInclusiveRangesOfDaysAndSlots()
    {
        Hours hours = new Hours();
        Assert.True(hours.AlwaysOpen());
        // The bounds are given high to low, days 5 to 1 and slots 34 to 18, yet the checks show
        // days 1 to 5, slots 18 to 34 inclusive closed: slot 35 on day 5 and any slot on days 0
        // and 6 stay open.
        hours.SetSlots(5, 1, 34, 18, false);
        Assert.False(hours.IsOpenAt(1, 18));
        Assert.False(hours.IsOpenAt(5, 34));
        Assert.True(hours.IsOpenAt(5, 35));
        Assert.True(hours.IsOpenAt(6, 20));
        Assert.True(hours.AlwaysOpenOnDay(0));
        Assert.False(hours.AlwaysOpenOnDay(3));
        // Days 1 and 5 were closed over the same slots, so they compare equal; day 0 is untouched
        // and differs from day 1.
        Assert.True(hours.DaysHaveSameHours(1, 5));
        Assert.False(hours.DaysHaveSameHours(0, 1));
        hours.SetSlots(0, 6, 0, 47, false);
        Assert.True(hours.AlwaysClosed());
        Assert.True(hours.AlwaysClosedOnDay(2));
        // Opening a single slot, slot 47 on day 2, is enough to end AlwaysClosed; slot 0 on day 3
        // stays closed.
        hours.SetSlots(2, 2, 47, 47, true);
        Assert.False(hours.AlwaysClosed());
        Assert.True(hours.IsOpenAt(2, 47));
        Assert.False(hours.IsOpenAt(3, 0));
    }

    // ------------------------------------------------------------------ from the main window

    /// <summary>
    /// A new window on an empty document with the place Home and the task Errand done there, on
    /// the Places tab. Calls go to the window's thread through its tabs: under Mono the form
    /// itself can answer that no invoke is needed, and a control first shown from another thread
    /// never paints.
    /// </summary>
    static LBForm Window(out LifeBalanceDocument document, out Control ui)
    {
        // Starts the program once; Open(null) gives a window on a new, empty document.
        ProgramDriver.Start();
        LBForm window = ProgramDriver.Open(null);
        // The out parameter is copied into a local because a lambda cannot capture an out
        // parameter.
        LifeBalanceDocument doc = document = (LifeBalanceDocument)window.Context;
        TabControl tabs = ProgramDriver.Field<TabControl>(window, "TabsControl");
        ui = tabs;
        ProgramDriver.OnWindow(tabs, () =>
        {
            doc.Perform("Create Place", new NewPlaceAction(doc, "Home"));
            doc.Perform("New Task", new NewWishAction(doc, "Errand", 0));
            // Relies on the task just created being the selected one.
            doc.Perform("Change Place", new SetWishPlaceAction(doc.SelectedWish, Named(doc, "Home")));
            tabs.SelectedTab = ProgramDriver.Field<TabPage>(window, "Places");
        });
        return window;
    }

    /// <summary>Closes the window without saving its changes.</summary>
    static void Close(LBForm window, Control ui)
    {
        // BeginInvoke returns at once, so this thread is free to answer the save prompt that
        // closing raises on the window's thread.
        ui.BeginInvoke((MethodInvoker)window.Close);
        ProgramDriver.Answer("save the changes", DialogResult.No);
        // Waits until the window has left the program's window list before the next test opens
        // another.
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window));
    }

    /// <summary>The rows of the places list; the selected one ends in *, the one being renamed in ~.</summary>
    static string Rows(LBForm window, Control ui)
    {
        ListView list = ProgramDriver.Field<ListView>(window, "placesView");
        // Read on the window's thread; each row is compared by reference with the row being edited
        // to mark it with ~.
        return ProgramDriver.OnWindow(ui, () => string.Join(",", list.Items.Cast<ListViewItem>().Select(i =>
            i.Text + (i.Selected ? "*" : "") + (i == EditOf(list, "edit_item") ? "~" : ""))));
    }

    /// <summary>Mono's list view keeps the row being renamed and its edit box in its item control.</summary>
    static object EditOf(ListView list, string field)
    {
        // Reads Mono's private item control by reflection; GetField returns null when a field is
        // absent, so on another ListView build this throws.
        object items = typeof(ListView).GetField("item_control", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
        // A null field name returns the item control itself, which Rename needs in order to call
        // its method.
        return field == null ? items : items.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(items);
    }

    /// <summary>Types name into the row being renamed and presses Enter.</summary>
    static void Rename(LBForm window, Control ui, string name)
    {
        ListView list = ProgramDriver.Field<ListView>(window, "placesView");
        ProgramDriver.OnWindow(ui, () =>
        {
            TextBox box = (TextBox)EditOf(list, "edit_text_box");
            box.Text = name;
            object items = EditOf(list, null);
            // Calling LabelEditFinished with the edit box commits the edit as pressing Enter
            // would.
            items.GetType().GetMethod("LabelEditFinished", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(items, new object[] { box, EventArgs.Empty });
        });
    }

    [Fact]
    public void PlacesTabListsPlacesByNameAndSelectingARowShowsThePlace()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        ListView list = ProgramDriver.Field<ListView>(window, "placesView");
        PlaceDetails details = ProgramDriver.Field<PlaceDetails>(window, "placeDetails");
        // Attic sorts before Home, so the rows read "Attic,Home".
        ProgramDriver.OnWindow(ui, () => document.Perform("Create Place", new NewPlaceAction(document, "Attic")));
        Assert.Equal("Attic,Home", Rows(window, ui));
        // Selecting a row in the list must show that place in the details and set it as the
        // document's selected place.
        ProgramDriver.OnWindow(ui, () => list.Items[1].Selected = true);
        Assert.Equal("Home", ProgramDriver.OnWindow(ui, () => details.Visible ? details.Place.Name : null));
        Assert.Equal("Home", document.SelectedPlace.Name);
        Close(window, ui);
    }

    [Fact]
    public void NewPlaceButtonOpensTheNewRowForRenamingAndAnEmptyNameIsRefused()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        // The button adds "New Place", selects it and starts renaming it, which the wait checks
        // through the * and ~ marks.
        ProgramDriver.OnWindow(ui, () => ProgramDriver.Field<Button>(window, "newPlaceBtn").PerformClick());
        ProgramDriver.WaitFor(() => Rows(window, ui) == "Home,New Place*~");
        // An empty name is refused: the place keeps the name "New Place".
        Rename(window, ui, "");
        Assert.Equal("New Place", Named(document, "New Place").Name);
        // The refused edit ends the rename, so editing is started again on the same row, index 1,
        // before it is renamed.
        ProgramDriver.OnWindow(ui, () => ProgramDriver.Field<ListView>(window, "placesView").Items[1].BeginEdit());
        Rename(window, ui, "Attic");
        // After the rename the list sorts again: Attic comes before Home and keeps the selection.
        ProgramDriver.WaitFor(() => Rows(window, ui) == "Attic*,Home");
        Assert.Equal("Change Place Name", document.ActionQueue.CurrentUndoActionName);
        // Once the rename is over, Delete deletes the place again.
        Assert.Equal(Shortcut.Del, ProgramDriver.OnWindow(ui, () => ProgramDriver.Field<MenuItem>(window, "deleteItem").Shortcut));
        Close(window, ui);
    }

    [Fact]
    public void ReturnInThePlaceNameEndsTheRename()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        RichTextBox name = ProgramDriver.Field<RichTextBox>(ProgramDriver.Field<PlaceDetails>(window, "placeDetails"), "placeBox");
        ProgramDriver.OnWindow(ui, () => document.Perform("Select Place", new SelectPlaceAction(document, Named(document, "Home"))));
        ProgramDriver.OnWindow(ui, () => name.Focus());
        // Focus is requested on the window's thread and polled until it has taken, before any keys
        // are sent.
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(ui, () => name.Focused));
        ProgramDriver.Press(name, Keys.B, 'B');
        ProgramDriver.Press(name, Keys.Return, '\r');
        // The B went in before the existing text and the Return ended the rename instead of adding
        // a line break, in the document and in the box alike.
        Assert.Equal("BHome", ProgramDriver.OnWindow(ui, () => document.SelectedPlace.Name));
        Assert.Equal("BHome", ProgramDriver.OnWindow(ui, () => name.Text));
        Close(window, ui);
    }

    [Fact]
    public void DuplicatePlaceFromTheEditMenuAddsASelectedCopy()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        ProgramDriver.OnWindow(ui, () => document.Perform("Select Place", new SelectPlaceAction(document, Named(document, "Home"))));
        ProgramDriver.Choose(window, "duplicateItem");
        // Stars are removed because which of the two Home rows is selected is checked separately.
        ProgramDriver.WaitFor(() => Rows(window, ui).Replace("*", "") == "Home,Home");
        // Named finds one Home; the selection must be a different object, the copy.
        Assert.NotEqual(Named(document, "Home"), document.SelectedPlace);
        Close(window, ui);
    }

    [Fact]
    public void DeletePlaceAsksWhichPlaceTakesOverItsTasks()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        ProgramDriver.OnWindow(ui, () =>
        {
            document.Perform("Create Place", new NewPlaceAction(document, "Office"));
            document.Perform("Select Place", new SelectPlaceAction(document, Named(document, "Home")));
        });
        ProgramDriver.Choose(window, "deleteItem");
        // Choosing Delete does not delete at once: it opens PlaceDeletionDialog, and Shown returns
        // it once it is up.
        Form dialog = ProgramDriver.Shown<PlaceDeletionDialog>();
        ProgramDriver.OnWindow(dialog, () =>
        {
            ComboBox popup = ProgramDriver.Field<ComboBox>(dialog, "placePopup");
            // Choosing Office in the dialog makes it the replacement for the deleted Home.
            popup.SelectedIndex = popup.FindStringExact("Office");
            ProgramDriver.Field<Button>(dialog, "deleteButton").PerformClick();
        });
        // Only Office is left, and the task Errand has moved from Home to Office.
        ProgramDriver.WaitFor(() => Rows(window, ui).Replace("*", "") == "Office");
        Assert.Equal(new[] { "Errand" }, TasksAt(document, Named(document, "Office")));
        Close(window, ui);
    }

    [Fact]
    public void PlaceDetailsSetIncludesAndHoursAndSummarizeThem()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        PlaceDetails details = ProgramDriver.Field<PlaceDetails>(window, "placeDetails");
        Label summary = ProgramDriver.Field<Label>(details, "summaryLabel");
        Place home = Named(document, "Home");
        ProgramDriver.OnWindow(ui, () =>
        {
            document.Perform("Create Place", new NewPlaceAction(document, "Shed"));
            document.Perform("Select Place", new SelectPlaceAction(document, home));
            // With Home selected, the first row of the included places list is Shed, and checking
            // it makes Home include Shed.
            ProgramDriver.Field<ListView>(details, "includedPlaces").Items[0].Checked = true;
            // The second tab of the details holds the hours; closeBtn sets the place always
            // closed.
            ProgramDriver.Field<TabControl>(details, "placesTabs").SelectedIndex = 1;
            ProgramDriver.Field<Button>(details, "closeBtn").PerformClick();
        });
        Assert.True(home.IncludesPlace(Named(document, "Shed")));
        Assert.Equal("Always closed", ProgramDriver.OnWindow(ui, () => summary.Text));
        ProgramDriver.OnWindow(ui, () => ProgramDriver.Field<Button>(details, "openBtn").PerformClick());
        Assert.True(home.Hours.AlwaysOpen());
        Assert.Equal("Always open", ProgramDriver.OnWindow(ui, () => summary.Text));
        // Undoing the open button brings back the closed hours, and the summary follows the
        // change.
        ProgramDriver.OnWindow(ui, () => document.ActionQueue.Undo());
        Assert.Equal("Always closed", ProgramDriver.OnWindow(ui, () => summary.Text));
        Close(window, ui);
    }

    [Fact]
    public void SummaryGroupsDaysWithTheSameHoursAndLeavesOutClosedDays()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        PlaceDetails details = ProgramDriver.Field<PlaceDetails>(window, "placeDetails");
        Hours hours = new Hours();
        hours.SetSlots(0, 6, 0, 47, false);
        // Opens slots 18 to 33 inclusive on days 1 to 5; with half-hour slots as the summary
        // shows, that is 18 × 30 = 540 minutes, 09:00, to the end of slot 33, 34 × 30 = 1020
        // minutes, 17:00.
        hours.SetSlots(1, 5, 18, 33, true);
        // Day 6 gets two ranges: slots 20 to 27, 10:00 to 14:00, and slots 40 to 47, 20:00 to the
        // end of the day, written 00:00.
        hours.SetSlots(6, 6, 20, 27, true);
        hours.SetSlots(6, 6, 40, 47, true);
        // Days 1 to 5 share hours and are grouped as "Weekdays"; day 0 stays closed and is left
        // out; day 6's two ranges are joined with a comma.
        Assert.Equal("Weekdays: 09:00-17:00; Sat: 10:00-14:00, 20:00-00:00", ProgramDriver.OnWindow(ui, () => details.HoursToText(hours)));
        Close(window, ui);
    }

    [Fact]
    public void TaskPlaceComboCreatesAnUnknownPlaceAfterAskingAndRefusesAnEmptyName()
    {
        LBForm window = Window(out LifeBalanceDocument document, out Control ui);
        ComboBox combo = ProgramDriver.Field<ComboBox>(ProgramDriver.Field<TaskDetails>(window, "taskDetails"), "placePopup");
        Wish task = document.FirstExistingWish;
        ProgramDriver.OnWindow(ui, () =>
        {
            document.Perform("Select Task", new SelectWishAction(document, task));
            // Tells the window the combo has focus and the user is typing, so a pending place
            // change is set up for the task.
            window.ComboGainedFocus(combo);
            combo.Text = "Garage";
            window.StartTyping();
        });
        // FinishPendingAction asks a modal question, so it is posted to the window's thread and
        // this thread stays free to answer it.
        ui.BeginInvoke((MethodInvoker)delegate { document.ActionQueue.FinishPendingAction(); });
        // The question quotes the unknown name; answering OK creates Garage and sets it as the
        // task's place.
        Assert.Contains("\"Garage\"", ProgramDriver.Answer("Garage", DialogResult.OK));
        ProgramDriver.WaitFor(() => task.Place.Name == "Garage");

        // An empty name goes through the same path, but the question this time is about the empty
        // name.
        ProgramDriver.OnWindow(ui, () => { combo.Text = ""; window.StartTyping(); });
        ui.BeginInvoke((MethodInvoker)delegate { document.ActionQueue.FinishPendingAction(); });
        ProgramDriver.Answer("empty name", DialogResult.OK);
        // After the refusal the last undoable action is still the change to Garage, so the empty
        // name left nothing on the queue.
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(ui, () => document.ActionQueue.CurrentUndoActionName) == "Change Place");
        Assert.Equal("Garage", task.Place.Name);
        // Two undos put the task back at Home and leave no place named Garage.
        ProgramDriver.OnWindow(ui, () => { document.ActionQueue.Undo(); document.ActionQueue.Undo(); });
        Assert.Equal("Home", task.Place.Name);
        Assert.Null(Named(document, "Garage"));
        Close(window, ui);
    }
}
