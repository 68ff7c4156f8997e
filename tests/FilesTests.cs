/*
 * Checks that a document file keeps everything put into it, refuses files that are cut short or
 * are not documents, and reads hand-built slot data. It also drives the running program's windows
 * to check opening, saving, Save As, closing, autosave, recovery and window layout. The Layout
 * subclass adds its own slots, and Saved writes a document into the shared ExchangeTests.Folder so
 * tests can read it back into a fresh object. Pick, Close and Added drive windows from the test
 * thread: Pick calls a dialog's private OK handler on the window's thread, and Close answers the
 * save prompt so a window never waits on it. OpenSaved starts the program and gives each window
 * test a saved .lbd file to work on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>The document file (.lbd): its fields, its slot rules, the sanity check, and the window's file jobs.</summary>
public class FilesTests
{
    /// <summary>A document that keeps a priority list, an outline visibility and a number of its own in its slots.</summary>
    class Layout : DesktopContext
    {
        /// <summary>
        /// Two slot codes: a kKnown slot is read back into Known, and a kUnknown slot is written
        /// but matched by no branch of ReadSlot, so reading past it tests how unhandled slots are
        /// skipped.
        /// </summary>
        internal const uint kKnown = 0x4B4E574E, kUnknown = 0x5A5A5A5A;
        /// <summary>
        /// These stay null until a test assigns them or ReadSlot finds their slots; WriteSlots
        /// calls both, so a Layout must have both set before it is saved.
        /// </summary>
        internal PriorityList Priorities;
        internal WishVisibility Visibility;
        internal int Known;

        /// <summary>
        /// Writes the unknown slot first and the known one after it, so Known can only come back as
        /// 42 if the reader gets past a slot it does not handle.
        /// </summary>
        protected override void WriteSlots(DataOutputStream stream)
        {
            // Each SlotWriter is closed before the next one opens, so the two slots sit one after
            // the other instead of one inside the other.
            SlotWriter unknown = new SlotWriter(stream, kUnknown);
            stream.WriteData(7L);
            unknown.Close();
            SlotWriter known = new SlotWriter(stream, kKnown);
            stream.WriteData(Known);
            known.Close();
            // The list and the visibility write their own slots under their own codes, and
            // ReadSlot recognises those same codes to rebuild them.
            Priorities.WriteSlots(stream);
            Visibility.WriteSlots(stream);
        }

        /// <summary>
        /// Called with each slot's code and length; any code not listed here, kUnknown included,
        /// reads nothing in this method.
        /// </summary>
        protected override void ReadSlot(DataInputStream stream, uint code, uint length)
        {
            // Each branch builds a new object bound to this document and then lets it read its own
            // slot, so a file without that slot leaves the field null.
            if (code == kKnown)
                Known = stream.ReadInt32();
            else if (code == StorageCode.UIToDoPriorities)
                (Priorities = new PriorityList(this)).ReadSlot(stream, code, length);
            else if (code == StorageCode.UIOutlineWishVisiblity)
                (Visibility = new WishVisibility(this)).ReadSlot(stream, code, length);
        }
    }

    /// <summary>
    /// Records every message it is given and returns true so the check goes on to repair it; tests
    /// count the list to see how many problems were reported.
    /// </summary>
    class Checker : SanityChecker
    {
        internal readonly List<string> Problems = new List<string>();
        public override bool RepairProblem(string message) { Problems.Add(message); return true; }
    }

    /// <summary>
    /// Walks the cursor from GotoFirst until Next returns null, so the list keeps the cursor's
    /// order and comparing two lists checks both the names and their order.
    /// </summary>
    static List<string> Names(WishCursor cursor)
    {
        List<string> names = new List<string>();
        for (Wish wish = cursor.GotoFirst(); wish != null; wish = cursor.Next())
            names.Add(wish.Name);
        return names;
    }

    /// <summary>
    /// Creates the shared folder before SaveAs, since the folder may not exist yet when a test runs
    /// first.
    /// </summary>
    static string Saved(DesktopContext document, string name)
    {
        string path = Path.Combine(ExchangeTests.Folder, name);
        Directory.CreateDirectory(ExchangeTests.Folder);
        document.SaveAs(path);
        return path;
    }

    /// <summary>
    /// Fills a Layout with two inserted exchange files, four timing settings, a priority list, a
    /// collapsed wish and the number 42. It then reads the saved file into a fresh Layout and
    /// compares every part.
    /// </summary>
    [Fact]
    public void EverythingADocumentHoldsComesBackFromItsFile()
    {
        // The sample data file is looked for beside the test assembly, and inserting it gives the
        // document many wishes for the priority and outline checks.
        string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "New Sample Data.lbe");
        Layout document = new Layout { Known = 42 };
        document.Perform("Insert", new InsertExchangeFileAction(document, ExchangeTests.Write("all.lbe", ExchangeTests.Rich)));
        document.Perform("Insert", new InsertExchangeFileAction(document, sample));
        // Every setting gets a different value (3, 9, 0.3, 12 days), so two settings swapped on
        // the way through the file would fail the comparison below.
        document.CreditHalfLife = TimeSpan.FromDays(3);
        document.PurgeHorizon = TimeSpan.FromDays(9);
        document.RebalanceWeight = 0.3;
        document.LastTrialWarning = TimeSpan.FromDays(12);
        document.Priorities = new PriorityList(document);
        // Update fills the priority list from the wishes now in the document, so the saved order
        // is not empty.
        document.Priorities.Update();
        document.Visibility = new WishVisibility(document);
        // Collapsing the first wish gives the visibility a state that differs from a freshly made
        // one.
        document.Visibility.CollapseExpand(document.FirstExistingWish);

        // A new Layout is needed so its ReadSlot handles the custom slots; Read fills in the ID,
        // creation time and settings from the file.
        Layout read = new Layout();
        read.Read(Saved(document, "all.lbd"));

        // The arrays are compared element by element in order: ID, creation time, trial warning,
        // half-life, purge horizon, weight, then Known.
        Assert.Equal(new object[] { document.ContextID, document.CreationTime, TimeSpan.FromDays(12), TimeSpan.FromDays(3), TimeSpan.FromDays(9), 0.3, 42 },
            new object[] { read.ContextID, read.CreationTime, read.LastTrialWarning, read.CreditHalfLife, read.PurgeHorizon, read.RebalanceWeight, read.Known });
        string before = Path.Combine(ExchangeTests.Folder, "before.lbe"), after = Path.Combine(ExchangeTests.Folder, "after.lbe");
        // Exporting both documents as exchange text and comparing the text checks all wish and
        // place data in one assertion.
        document.WriteExchangeDocument(before, true);
        read.WriteExchangeDocument(after, true);
        Assert.Equal(File.ReadAllText(before), File.ReadAllText(after));
        List<string> order = Names(new WishPriorityCursor(document, document.Priorities, Place.AllPlaces, true));
        // The order must not be empty, or the equality below would pass with nothing compared.
        Assert.NotEmpty(order);
        Assert.Equal(order, Names(new WishPriorityCursor(read, read.Priorities, Place.AllPlaces, true)));
        // Both cursors use the visibility each document holds, so the same names mean the
        // collapsed state came back from the file.
        Assert.Equal(Names(new VisibleWishCursor(document, 8, document.Visibility)), Names(new VisibleWishCursor(read, 8, read.Visibility)));
    }

    /// <summary>
    /// Every prefix of a valid file, and a text file given a .lbd name, must make Read throw
    /// InvalidDataException.
    /// </summary>
    [Fact]
    public void AFileCutShortOrNotADocumentIsRefused()
    {
        DesktopContext document = ExchangeTests.Inserted(ExchangeTests.Write("cut.lbe", ExchangeTests.Rich));
        byte[] bytes = File.ReadAllBytes(Saved(document, "whole.lbd"));
        string cut = Path.Combine(ExchangeTests.Folder, "cut.lbd");
        // The length grows by 5 until it comes within 8 bytes of the end and then by 1, so each of
        // the last few bytes is cut off in turn. For a 100-byte file: 0, 5, …, 90, 95, 96, 97, 98,
        // 99; the whole file is never tried.
        for (int length = 0; length < bytes.Length; length += length < bytes.Length - 8 ? 5 : 1)
        {
            File.WriteAllBytes(cut, bytes.Take(length).ToArray());
            // Each try uses a new DesktopContext, so the state left by one failed read cannot
            // affect the next.
            Assert.Throws<InvalidDataException>(() => new DesktopContext().Read(cut));
        }
        // The exchange file is plain text, so this checks that Read refuses a file that was never
        // a document.
        Assert.Throws<InvalidDataException>(() => new DesktopContext().Read(ExchangeTests.Write("text.lbd", ExchangeTests.Rich)));
    }

    /// <summary>
    /// Builds one raw slot: the code's ASCII bytes, the body length as a four-byte int, then the
    /// body. For example, Slot("levl", Int(1)) gives "levl", 00 00 00 04, 00 00 00 01. Every caller
    /// passes a four-letter code.
    /// </summary>
    static byte[] Slot(string code, params byte[][] data)
    {
        byte[] body = data.SelectMany(d => d).ToArray();
        byte[] length = Int(body.Length);
        return Encoding.ASCII.GetBytes(code).Concat(length).Concat(body).ToArray();
    }

    /// <summary>
    /// BitConverter gives the machine's byte order, and reversing it gives most-significant byte
    /// first on a little-endian machine: 1 becomes 00 00 00 01.
    /// </summary>
    static byte[] Int(int value) { return Enumerable.Reverse(BitConverter.GetBytes(value)).ToArray(); }

    /// <summary>
    /// Four zero bytes, placed after each wish's slots and again after the last top-level slot.
    /// </summary>
    static readonly byte[] End = new byte[4];

    [Fact]
    public void UnknownSlotsAreSkippedAndTheSanityCheckRepairsALevelThatJumps()
    {
        // The file holds a header slot, an unknown NEWS slot, wish A at level 1 with an extra futr
        // slot, and wish B at level 3, so the level jumps by two from A to B.
        byte[] file = Slot("LBdc", Int(1))
            .Concat(Slot("NEWS", Int(99)))
            .Concat(Slot("WISH", Slot("levl", Int(1)), Slot("name", Int(1), Encoding.UTF8.GetBytes("A")), Slot("futr", Int(5)), End))
            .Concat(Slot("WISH", Slot("levl", Int(3)), Slot("name", Int(1), Encoding.UTF8.GetBytes("B")), End))
            .Concat(End).ToArray();
        string path = Path.Combine(ExchangeTests.Folder, "made.lbd");
        Directory.CreateDirectory(ExchangeTests.Folder);
        File.WriteAllBytes(path, file);
        DesktopContext document = new DesktopContext();
        // Read must skip NEWS and futr; A coming back as the first wish shows that the slots after
        // them were still read.
        document.Read(path);
        Assert.Equal("A", document.FirstExistingWish.Name);
        Checker checker = new Checker();
        // The first check must report exactly one problem, the jump. Because the Checker returns
        // true, the check repairs it, and B ends up at level 2, one below A.
        document.SanityCheck(checker);
        Assert.Single(checker.Problems);
        Assert.Equal(2, document.FirstExistingWish.Next.Level);
        // A new Checker on a second run must find nothing, which shows the repair stayed in the
        // document.
        checker = new Checker();
        document.SanityCheck(checker);
        Assert.Empty(checker.Problems);
    }

    [Fact]
    public void AutosaveNamesAreNewFilesBesideThePreferencesAndSafeSavesReplaceThem()
    {
        Directory.CreateDirectory(ProgramDriver.Home);
        // The config home is set to the test home before any name is made, so the assertion on the
        // preferences folder refers to a folder under the test home.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ProgramDriver.Home);
        DesktopContext document = ExchangeTests.Inserted(ExchangeTests.Write("auto.lbe", ExchangeTests.Rich));
        // Two calls with the same document path must give different names, so each autosave gets a
        // file of its own.
        string first = document.GenerateAutoSaveFilename("/somewhere/Plan.lbd");
        string second = document.GenerateAutoSaveFilename("/somewhere/Plan.lbd");
        Assert.NotEqual(first, second);
        Assert.StartsWith(Path.GetDirectoryName(LBUserPreferences.PathName), first);
        Assert.Contains("Plan", Path.GetFileName(first));
        // Saving twice to the same path means the second save replaces an existing file.
        // Afterwards only one file may start with that name, so no extra file is left beside it.
        document.SaveFileSafely(first);
        document.SaveFileSafely(first);
        DesktopContext read = new DesktopContext();
        read.Read(first);
        Assert.Equal("Work", read.FirstExistingWish.Name);
        Assert.Single(Directory.GetFiles(Path.GetDirectoryName(first), Path.GetFileName(first) + "*"));
    }

    // ------------------------------------------------------------------ the jobs, in the running program

    /// <summary>Chooses path in one of the window's file dialogs, as its OK button does.</summary>
    internal static void Pick(LBForm window, string dialog, string handler, string path, int filter = 1)
    {
        // The file name and filter index are set on the window's thread, and then the private
        // FileOk handler is called with a fresh CancelEventArgs. The dialog itself is never shown.
        // WinForms filter indexes start at 1; Save As uses 1 for a .lbd document and 2 for an
        // exchange copy.
        ProgramDriver.OnWindow(window, () =>
        {
            FileDialog chooser = ProgramDriver.Field<FileDialog>(window, dialog);
            chooser.FileName = path;
            chooser.FilterIndex = filter;
            typeof(LBForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { chooser, new System.ComponentModel.CancelEventArgs() });
        });
    }

    /// <summary>A window on the rich exchange file, saved as name.lbd (Save As).</summary>
    static LBForm OpenSaved(string name, string firstTask = "Work")
    {
        // Start runs before Open, and replacing 'Work' in the rich exchange text lets a test give
        // the first task its own name (for example "Play"), so two documents can be told apart.
        ProgramDriver.Start();
        LBForm window = ProgramDriver.Open(ExchangeTests.Write(name + ".lbe", ExchangeTests.Rich.Replace("'Work'", "'" + firstTask + "'")));
        // Save As with filter 1 gives the window the file name.lbd, so later Save calls and
        // reopens use that file.
        Pick(window, "saveFileDialog", "saveFileDialog_FileOk", Path.Combine(ExchangeTests.Folder, name + ".lbd"), 1);
        return window;
    }

    /// <summary>Closes a window, answering No to the save prompt when there is one, and waits until it is gone.</summary>
    internal static void Close(LBForm window)
    {
        // IsModified is read on the window's thread before closing, because only a modified window
        // shows the prompt that has to be answered.
        bool modified = ProgramDriver.OnWindow(window, () => window.IsModified);
        // BeginInvoke queues the Close without waiting for it, so this thread can answer the
        // prompt while Close is still blocked on it.
        window.BeginInvoke((MethodInvoker)delegate { window.Close(); });
        if (modified)
            ProgramDriver.Answer("?", DialogResult.No);
        ProgramDriver.WaitFor(() => window.IsDisposed);
    }

    /// <summary>The window that opens after the windows before.</summary>
    internal static LBForm Added(List<LBForm> before)
    {
        // Polls until a window not in the earlier list appears; the lambda stores it in added so
        // it can be returned.
        LBForm added = null;
        ProgramDriver.WaitFor(() => (added = ProgramDriver.Windows().Find(w => !before.Contains(w))) != null);
        return added;
    }

    [Fact]
    public void OpeningADocumentShowsItUnderItsNameAndAnotherFileGivesTheLoadError()
    {
        // Makes Open.lbd and closes its window, so the next Open reads the file from disk.
        Close(OpenSaved("Open"));
        LBForm window = ProgramDriver.Open(Path.Combine(ExchangeTests.Folder, "Open.lbd"));
        Assert.Contains("Open.lbd", ProgramDriver.OnWindow(window, () => window.Text));
        Assert.Equal("Work", ProgramDriver.OnWindow(window, () => window.Context.FirstExistingWish.Name));
        Close(window);
        List<LBForm> before = ProgramDriver.Windows();
        // The answer runs on its own task before Pick, so the load-error box that names notes.lbd
        // can be dismissed while Pick is still waiting on the window.
        System.Threading.Tasks.Task error = System.Threading.Tasks.Task.Run(() => ProgramDriver.Answer("notes.lbd", DialogResult.OK));
        Pick(before[0], "openFileDialog", "openFileDialog_FileOk", ExchangeTests.Write("notes.lbd", "plain text"));
        error.Wait();
        // A failed load must add no window and leave the first window's title as it was.
        Assert.Equal(before, ProgramDriver.Windows());
        Assert.Equal(before[0].Text, ProgramDriver.OnWindow(before[0], () => before[0].Text));
    }

    [Fact]
    public void FileOpenOpensTheChosenDocumentInANewWindow()
    {
        // The other document's first task is named Play, so the new window can be shown to hold
        // that file and not a copy of the open one.
        Close(OpenSaved("FileOpenOther", "Play"));
        LBForm window = OpenSaved("FileOpen");
        List<LBForm> before = ProgramDriver.Windows();
        Pick(window, "openFileDialog", "openFileDialog_FileOk", Path.Combine(ExchangeTests.Folder, "FileOpenOther.lbd"));
        LBForm opened = Added(before);
        Assert.Equal("Play", ProgramDriver.OnWindow(opened, () => opened.Context.FirstExistingWish.Name));
        Close(opened);
        Close(window);
    }

    [Fact]
    public void ClosingWithSaveWritesTheChangesFirst()
    {
        LBForm window = OpenSaved("CloseSave");
        // Inserting an exchange file whose first task is named Added marks the document as
        // modified, so closing it brings up the save prompt.
        Pick(window, "insertFileDialog", "insertFileDialog_FileOk", ExchangeTests.Write("CloseSave.lbe", ExchangeTests.Rich.Replace("'Work'", "'Added'")));
        ProgramDriver.Choose(window, "closeItem");
        // Answering Yes to the prompt that names the document makes Close save it first; the file
        // is then read back into a separate DesktopContext.
        ProgramDriver.Answer("CloseSave", DialogResult.Yes);
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window));
        DesktopContext read = new DesktopContext();
        read.Read(Path.Combine(ExchangeTests.Folder, "CloseSave.lbd"));
        Assert.Equal("Added", read.FindExistingToplevelWishByIndex(1).Name);
    }

    [Fact]
    public void SaveWritesTheDocumentAndRecordsItForTheNextStart()
    {
        LBForm window = OpenSaved("Save");
        Pick(window, "insertFileDialog", "insertFileDialog_FileOk", ExchangeTests.Write("Save.lbe", ExchangeTests.Rich.Replace("'Work'", "'Added'")));
        // The insertion must have set IsModified, otherwise the wait below would end before
        // anything was saved.
        Assert.True(ProgramDriver.OnWindow(window, () => window.IsModified));
        ProgramDriver.Choose(window, "saveItem");
        // Save clears the modified flag, so waiting for that tells the test the file has been
        // written.
        ProgramDriver.WaitFor(() => !ProgramDriver.OnWindow(window, () => window.IsModified));
        string path = Path.Combine(ExchangeTests.Folder, "Save.lbd");
        DesktopContext read = new DesktopContext();
        read.Read(path);
        Assert.Equal("Added", read.FindExistingToplevelWishByIndex(1).Name);
        // A fresh LBUserPreferences reads the stored list, so the saved path must have been
        // written to the preferences.
        Assert.Contains(new LBUserPreferences().PreviousOpenDocuments, info => info.DocumentPathName == path);
        Close(window);
    }

    [Fact]
    public void SaveAsRenamesTheDocumentWithANewIdOrWritesAnExchangeCopy()
    {
        LBForm window = OpenSaved("SaveAs");
        LifeBalanceDocument document = window.Context;
        // The ID is kept so the test can check that renaming through Save As gives the document a
        // new one.
        ulong id = document.ContextID;
        string renamed = Path.Combine(ExchangeTests.Folder, "SaveAs-renamed.lbd"), copy = Path.Combine(ExchangeTests.Folder, "SaveAs-copy.lbe");
        // Filter 1 saves as a document: the window's file name and the ID change, and the file
        // read back holds the new ID.
        Pick(window, "saveFileDialog", "saveFileDialog_FileOk", renamed, 1);
        Assert.Equal(renamed, document.Filename);
        Assert.NotEqual(id, document.ContextID);
        DesktopContext read = new DesktopContext();
        read.Read(renamed);
        Assert.Equal(document.ContextID, read.ContextID);
        // Filter 2 writes an exchange copy: the window keeps the renamed file, and the copy can be
        // inserted with Work as its first task.
        Pick(window, "saveFileDialog", "saveFileDialog_FileOk", copy, 2);
        Assert.Equal(renamed, document.Filename);
        Assert.Equal("Work", ExchangeTests.Inserted(copy).FirstExistingWish.Name);
        Close(window);
    }

    [Fact]
    public void AutosaveWritesARecoveryFileThatSavingDeletes()
    {
        LBForm window = OpenSaved("Autosave");
        Pick(window, "insertFileDialog", "insertFileDialog_FileOk", ExchangeTests.Write("Autosave.lbe", ExchangeTests.Rich));
        // Calls the private timer handler on the window's thread, so the test does not have to
        // wait for the autosave timer.
        ProgramDriver.OnWindow(window, () => typeof(LBForm).GetMethod("autoSaveTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty }));
        // The private open-document info holds the autosave path that the tick wrote to.
        string autosave = ProgramDriver.Field<OpenDocumentInfo>(window, "mOpenDocumentInfo").AutoSavePathName;
        Assert.True(File.Exists(autosave));
        DesktopContext read = new DesktopContext();
        read.Read(autosave);
        Assert.NotNull(read.FindExistingToplevelWishByIndex(1));
        // The autosave path must also be stored in the preferences, under the document's
        // previous-documents list.
        Assert.Contains(new LBUserPreferences().PreviousOpenDocuments, info => info.AutoSavePathName == autosave);
        ProgramDriver.Choose(window, "saveItem");
        // Saving the document must delete its autosave file; the wait polls for that.
        ProgramDriver.WaitFor(() => !File.Exists(autosave));
        Close(window);
    }

    [Fact]
    public void RecoverOpensTheAutosaveFileUnderTheDocumentsNameAsModified()
    {
        // Two saved documents: Recover.lbd, whose first task is Work, and Recover-autosave.lbd,
        // whose first task is Unsaved. The info pairs them as a document and its autosave.
        Close(OpenSaved("Recover"));
        Close(OpenSaved("Recover-autosave", "Unsaved"));
        string original = Path.Combine(ExchangeTests.Folder, "Recover.lbd"), autosave = Path.Combine(ExchangeTests.Folder, "Recover-autosave.lbd");
        OpenDocumentInfo info = new OpenDocumentInfo { DocumentPathName = original, AutoSavePathName = autosave };
        List<LBForm> before = ProgramDriver.Windows();
        // RecoverAutoSaveFile is private and static and shows a modal dialog, so it is queued on
        // an open window's thread instead of being called from the test.
        before[0].BeginInvoke((MethodInvoker)delegate { typeof(LifeBalanceApplication).GetMethod("RecoverAutoSaveFile", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { info }); });
        Form dialog = ProgramDriver.Shown<AutoSaveDialog>();
        // Yes accepts the recovery; the window that opens must show the autosave's content under
        // the document's path and be marked as modified.
        dialog.BeginInvoke((MethodInvoker)delegate { dialog.DialogResult = DialogResult.Yes; dialog.Close(); });
        LBForm window = Added(before);
        Assert.Equal(original, window.Context.Filename);
        Assert.Equal("Unsaved", ProgramDriver.OnWindow(window, () => window.Context.FirstExistingWish.Name));
        Assert.True(ProgramDriver.OnWindow(window, () => window.IsModified));
        Close(window);
    }

    [Fact]
    public void TheWindowLayoutComesBackWithTheDocument()
    {
        LBForm window = OpenSaved("Layout");
        ProgramDriver.OnWindow(window, () =>
        {
            // The changes are made on the window's thread: main tab 2, calendar tab 1, and a size
            // of 760 by 560.
            ProgramDriver.Field<TabControl>(window, "TabsControl").SelectedIndex = 2;
            ProgramDriver.Field<TabControl>(window, "calendarTabs").SelectedIndex = 1;
            window.Size = new System.Drawing.Size(760, 560);
        });
        // The wait ends once Save has cleared the modified flag, before the window is closed and
        // the file reopened.
        ProgramDriver.Choose(window, "saveItem");
        ProgramDriver.WaitFor(() => !ProgramDriver.OnWindow(window, () => window.IsModified));
        Close(window);
        LBForm reopened = ProgramDriver.Open(Path.Combine(ExchangeTests.Folder, "Layout.lbd"));
        // The reopened window's main tab, calendar tab and size must equal the values set before
        // saving, in that order.
        Assert.Equal(new object[] { 2, 1, new System.Drawing.Size(760, 560) }, ProgramDriver.OnWindow(reopened, () => new object[]
        {
            ProgramDriver.Field<TabControl>(reopened, "TabsControl").SelectedIndex,
            ProgramDriver.Field<TabControl>(reopened, "calendarTabs").SelectedIndex,
            reopened.Size
        }));
        Close(reopened);
    }
}
