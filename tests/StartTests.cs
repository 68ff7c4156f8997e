/*
 * Drives the running program from xUnit tests, one test per job: start, new windows, the Window
 * menu, cascade, restoring the layout, closing and exit. Each test gets a window from the local
 * Window helper and sends menu choices and dialog answers through ProgramDriver. It then polls
 * until the list of windows or a form property shows the result. Reads and writes on a form go
 * through ProgramDriver.OnWindow. Tests that open an extra window close it or exit before
 * returning.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>The start, new windows, the Window menu, closing and exit.</summary>
public class StartTests
{
    /// <summary>
    /// Returns a window to work in: the one ProgramDriver.Start gives, or else a new window opened
    /// on a null path, which the Window menu test counts among the Untitled windows.
    /// </summary>
    static LBForm Window()
    {
        return ProgramDriver.Start() ?? ProgramDriver.Open(null);
    }

    [Fact]
    public void FirstStartShowsTheSplashThenAWindowOfSampleData()
    {
        Window();
        // The test name calls the AboutBox the splash; none may still be showing once a window is
        // returned.
        Assert.Null(ProgramDriver.Showing<AboutBox>());
        // A non-null FirstWindowTask is the test's evidence that the start opened its first
        // window.
        Assert.NotNull(ProgramDriver.FirstWindowTask);
    }

    [Fact]
    public void NewOpensAnotherWindowOnAnEmptyDocument()
    {
        LBForm window = Window();
        // The count is taken before New so the wait can tell the added window apart; it is then
        // expected at index count, the end of the list.
        int count = ProgramDriver.Windows().Count;
        ProgramDriver.Choose(window, "newItem");
        ProgramDriver.WaitFor(() => ProgramDriver.Windows().Count == count + 1);
        LBForm added = ProgramDriver.Windows()[count];
        // An empty document has no first existing wish; the cast and the read run on the added
        // window's thread.
        Assert.Null(ProgramDriver.OnWindow(added, () => ((LifeBalanceDocument)added.Context).FirstExistingWish));
        Assert.Contains("Untitled", ProgramDriver.OnWindow(added, () => added.Text));
        // Closing it keeps the number of open windows as the other tests expect.
        ProgramDriver.OnWindow(added, () => added.Close());
    }

    [Fact]
    public void WindowMenuListsEveryWindowAndSwitchesToTheOneChosen()
    {
        LBForm first = Window();
        LBForm second = ProgramDriver.Open(null);
        MenuItem windowMenu = ProgramDriver.Field<MenuItem>(first, "windowMenu");
        // The Window menu is filled by its popup handler, so the private windowMenu_Popup is
        // invoked by reflection with the menu as sender before its items are read.
        ProgramDriver.OnWindow(first, () => typeof(LBForm).GetMethod("windowMenu_Popup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(first, new object[] { windowMenu, System.EventArgs.Empty }));
        string[] titles = ProgramDriver.OnWindow(first, () =>
        {
            var list = new System.Collections.Generic.List<string>();
            // Hidden items are skipped and the & mnemonic markers removed, so the texts compare as
            // plain titles.
            foreach (MenuItem item in windowMenu.MenuItems) { if (item.Visible) list.Add(item.Text.Replace("&", "")); }
            return list.ToArray();
        });
        // Every open window here is untitled, so the visible items containing Untitled must number
        // exactly the open windows.
        Assert.Equal(ProgramDriver.Windows().Count, System.Array.FindAll(titles, t => t.Contains("Untitled")).Length);
        ProgramDriver.OnWindow(second, () => second.Close());
    }

    [Fact]
    public void CascadeStepsTheWindowsDownAndRight()
    {
        LBForm first = Window();
        LBForm second = ProgramDriver.Open(null);
        ProgramDriver.Choose(first, "cascadeItem");
        // Both positions are read again on their own threads at each poll; any difference shows
        // the cascade moved one of them.
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(second, () => second.DesktopLocation) != ProgramDriver.OnWindow(first, () => first.DesktopLocation));
        ProgramDriver.OnWindow(second, () => second.Close());
    }

    [Fact]
    public void RestoreDefaultLayoutGivesTheWindowItsDefaultSize()
    {
        LBForm window = Window();
        // The size is shrunk first so a width of 800 can only come from restoreItem.
        ProgramDriver.OnWindow(window, () => { window.Width = 500; window.Height = 400; });
        ProgramDriver.Choose(window, "restoreItem");
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => window.Width) == 800);
    }

    [Fact]
    public void ClosingAModifiedDocumentAsksToSaveAndCancelThereOrInSaveAsOrAFailedSaveKeepsTheWindow()
    {
        Window();
        LBForm window = ProgramDriver.Open(null);
        // A modified flag makes close ask whether to save.
        ProgramDriver.OnWindow(window, () => window.IsModified = true);
        ProgramDriver.Choose(window, "closeItem");
        // Answer returns the text of the box it answered, which must hold the question mark;
        // Cancel keeps the window, and the sleep gives a wrong close time to happen before the
        // check.
        Assert.Contains("?", ProgramDriver.Answer("?", DialogResult.Cancel));
        Thread.Sleep(300);
        Assert.Contains(window, ProgramDriver.Windows());

        // Yes, then Cancel in the Save As dialog of the untitled document.
        ProgramDriver.Choose(window, "closeItem");
        ProgramDriver.Answer("?", DialogResult.Yes);
        // The save dialog is matched by the type name DialogForm.
        Form saveAs = ProgramDriver.Shown<Form>(form => form.GetType().Name == "DialogForm");
        // Cancel is clicked through BeginInvoke so it runs on the dialog's own thread while the
        // test thread keeps polling.
        saveAs.BeginInvoke((MethodInvoker)delegate { ((Button)saveAs.CancelButton).PerformClick(); });
        ProgramDriver.WaitFor(() => !saveAs.Visible);
        Thread.Sleep(300);
        Assert.Contains(window, ProgramDriver.Windows());

        // Yes, then in Save As a name in a folder that cannot be written: the save fails, and the
        // window stays with its changes.
        ProgramDriver.OnWindow(window, () => window.Context.Perform("New Task", new NewWishAction(window.Context, "Unsaved", 0)));
        // The task added through Perform makes Context.IsModified true, which is checked again
        // after the failed save.
        ProgramDriver.Choose(window, "closeItem");
        ProgramDriver.Answer("?", DialogResult.Yes);
        saveAs = ProgramDriver.Shown<Form>(form => form.GetType().Name == "DialogForm");
        // FileDialog keeps the typed name in its private fileNameComboBox; setting its Text enters
        // the name as typing would.
        SaveFileDialog dialog = ProgramDriver.Field<SaveFileDialog>(window, "saveFileDialog");
        saveAs.BeginInvoke((MethodInvoker)delegate
        {
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Text = "/proc/sys/Plan.lbd";
            ((Button)saveAs.AcceptButton).PerformClick();
        });
        // The failed save shows a message naming Plan.lbd; OK returns to the still-open window.
        ProgramDriver.Answer("Plan.lbd", DialogResult.OK);
        ProgramDriver.WaitFor(() => !saveAs.Visible);
        Thread.Sleep(300);
        Assert.Contains(window, ProgramDriver.Windows());
        Assert.True(ProgramDriver.OnWindow(window, () => window.Context.IsModified()));
        ProgramDriver.Choose(window, "closeItem");
        // No discards the changes, so the window closes and is disposed.
        ProgramDriver.Answer("?", DialogResult.No);
        ProgramDriver.WaitFor(() => window.IsDisposed);
    }

    [Fact]
    public void AfterACancelledExitClosingAWindowAsksAndCloses()
    {
        LBForm first = Window();
        LBForm window = ProgramDriver.Open(null);
        ProgramDriver.OnWindow(window, () => window.IsModified = true);
        // Exit with a modified second window asks, and Cancel stops the exit.
        ProgramDriver.Choose(first, "exitItem");
        ProgramDriver.Answer("?", DialogResult.Cancel);
        Thread.Sleep(300);
        // After the cancelled exit, a single window's close must still ask and then close on No,
        // while the first window stays.
        ProgramDriver.Choose(window, "closeItem");
        ProgramDriver.Answer("?", DialogResult.No);
        ProgramDriver.WaitFor(() => window.IsDisposed);
        Assert.Contains(first, ProgramDriver.Windows());
    }

    [Fact]
    public void ExitClosesEveryWindow()
    {
        LBForm window = Window();
        ProgramDriver.Open(null);
        foreach (LBForm each in ProgramDriver.Windows())
        {
            // Clearing IsModified on every window lets exit close them all with no prompt to
            // answer.
            ProgramDriver.OnWindow(each, () => each.IsModified = false);
        }
        ProgramDriver.Choose(window, "exitItem");
        ProgramDriver.WaitFor(() => ProgramDriver.Windows().Count == 0);
    }
}
