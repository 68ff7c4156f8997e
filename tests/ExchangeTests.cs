/*
 * Tests the exchange file format through a document and through the running window. Each document
 * test builds a fresh DesktopContext, inserts a file from a per-run temporary folder as one
 * performed action, and checks the tasks, places and appointments that result. The window tests
 * use ProgramDriver and FilesTests helpers to open windows, choose menu items, fill file dialogs
 * and answer message boxes. They then read the window's Context to check the result. Every window
 * test closes the windows it opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>The exchange file (.lbe): export, insert, undo, the reader's error paths, and the window's exchange jobs.</summary>
public class ExchangeTests
{
    /// <summary>
    /// A new GUID per run keeps these files apart from other runs. All tests share the folder and
    /// may overwrite each other's file names.
    /// </summary>
    internal static readonly string Folder = Path.Combine(Path.GetTempPath(), "lb-exchange-" + Guid.NewGuid().ToString("N"));

    /// <summary>A file of every field: places with hours, notes and an included place; tasks; a repeating event.</summary>
    internal static readonly string Rich = @"<life-balance-exchange version='1'>
  <place id='p1' name='Office' hours='" + string.Concat(Enumerable.Repeat("0f", 42)) + @"'><notes>Desk 4</notes><include place='p2'/></place>
  <place id='p2' name='Cafe'/>
  <task id='t1' level='1' name='Work' importance='0.75' effort='0.25' desired-credits='2.5' hue='100' staged='true' schedule='Routinely'
        period='P2D' scheduled='2024-05-01T09:00:00' place='p1' spawned='1' due-flag='2'><notes>n</notes><completion time='2024-04-29T10:00:00'/></task>
  <task id='t2' level='3' name='Report' done='true' schedule='ByDueDate' due-date='2024-05-03T17:00:00' postponed-until='2024-05-02T00:00:00' lead-time='P1D' last-done='2024-04-30T08:00:00'/>
  <event task='t2' start='2024-05-02T10:00:00' duration='PT1H30M' specific-time='true' repeat='Weekly' frequency='2' days='Monday, Thursday'
         week='Last' repeat-last='2024-08-01T00:00:00'><notes>room</notes><exception date='2024-05-16T00:00:00'/></event>
</life-balance-exchange>";

    /// <summary>
    /// Creates the folder on first use and writes the text, replacing any earlier file of that
    /// name. Returns the full path for the reader.
    /// </summary>
    internal static string Write(string name, string text)
    {
        Directory.CreateDirectory(Folder);
        string path = Path.Combine(Folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Inserts through Perform rather than calling the action directly, so the insertion becomes
    /// one entry on the document's action queue that the undo tests can take back.
    /// </summary>
    internal static DesktopContext Inserted(string path)
    {
        DesktopContext document = new DesktopContext();
        document.Perform("Insert Exchange File", new InsertExchangeFileAction(document, path));
        return document;
    }

    /// <summary>
    /// The file is exported twice, from two documents, and the texts are compared. Matching text
    /// shows that an export read back into another document writes out unchanged.
    /// </summary>
    [Fact]
    public void ExportedTasksPlacesAndEventsInsertIntoAnotherDocumentWithTheSameFields()
    {
        DesktopContext first = Inserted(Write("rich.lbe", Rich));
        string exported = Path.Combine(Folder, "first.lbe");
        first.WriteExchangeDocument(exported, true);
        DesktopContext second = Inserted(exported);
        string again = Path.Combine(Folder, "second.lbe");
        second.WriteExchangeDocument(again, true);
        Assert.Equal(File.ReadAllText(exported), File.ReadAllText(again));

        Wish work = second.FirstExistingWish;
        Assert.Equal(new object[] { "Work", "n", 0.75, 0.25, 2.5, 100, true, Wish.ScheduleType.kRoutinely, TimeSpan.FromDays(2) },
            new object[] { work.Name, work.Notes, work.WishImportance, work.Effort, work.DesiredCredits, work.Hue, work.WishIsStaged, work.WishScheduleType, work.WishPeriod });
        Assert.Equal("Office", work.Place.Name);
        Assert.Equal("Desk 4", work.Place.Notes);
        // Alphabetically "Cafe" comes before "Office", so index 0 is Cafe, the place Office
        // includes in the file.
        Assert.True(work.Place.IncludesPlace(second.GetAlphabeticPlaces()[0]));
        Wish report = work.Next;
        // The file gives Report level 3 directly under the level-1 Work, and the test expects
        // level 2 after insertion.
        Assert.Equal(2, report.Level);
        Assert.True(report.WishIsDone);
        Assert.Equal(new DateTime(2024, 4, 30, 8, 0, 0), report.WishLastDone);
        // The three-day window holds the event's first start only, so Single finds exactly one
        // appointment despite the two-weekly repeat.
        Appointment appointment = new AppointmentIterator(second, new DateTime(2024, 5, 1), new DateTime(2024, 5, 4)).Cast<Appointment>().Single();
        Assert.Equal(new object[] { "Report", new DateTime(2024, 5, 2, 10, 0, 0), TimeSpan.FromMinutes(90), "room", Appointment.RepeatType.Weekly, 2 },
            new object[] { appointment.Wish.Name, appointment.StartTime, appointment.Duration, appointment.Notes, appointment.AppointmentRepeatType, appointment.RepeatFrequency });
        Assert.Equal(Appointment.DaysOfWeek.Monday | Appointment.DaysOfWeek.Thursday, appointment.RepeatDaysOfWeek);
    }

    [Fact]
    public void InsertIsOneActionThatUndoAndRedoTakeOutAndBringBack()
    {
        DesktopContext document = Inserted(Write("undo.lbe", Rich));
        Assert.Equal("Work", document.FirstExistingWish.Name);
        // Undo leaves no tasks and no places, so tasks and places are taken out together.
        document.ActionQueue.Undo();
        Assert.Null(document.FirstExistingWish);
        Assert.Empty(document.GetAlphabeticPlaces());
        document.ActionQueue.Redo();
        Assert.Equal("Work", document.FirstExistingWish.Name);
        Assert.Equal(2, document.GetAlphabeticPlaces().Length);
    }

    [Fact]
    public void InsertingReusesAPlaceOfTheSameName()
    {
        string path = Write("places.lbe", Rich);
        DesktopContext document = Inserted(path);
        // Inserting the same file a second time still leaves two places. The second Work, which is
        // top-level index 1 because Report sits under the first Work, shares the first Work's
        // Office place.
        document.Perform("Insert Exchange File", new InsertExchangeFileAction(document, path));
        Assert.Equal(2, document.GetAlphabeticPlaces().Length);
        Assert.Equal(document.FirstExistingWish.Place, document.FindExistingToplevelWishByIndex(1).Place);
    }

    [Fact]
    public void ExportWithASelectedTaskWritesItsSectionFromLevelOne()
    {
        // Lowering Report to level 2 keeps it a child of Work, so selecting it gives a section
        // with Report alone.
        DesktopContext document = Inserted(Write("section.lbe", Rich.Replace("level='3'", "level='2'")));
        document.Perform("Select Task", new SelectWishAction(document, document.FirstExistingWish.Next));
        string path = Path.Combine(Folder, "section-out.lbe");
        // With false and Report selected, the export holds only Report, now at the top. Report has
        // no place, so no places are written. With true, the same document exports whole and
        // starts with Work.
        document.WriteExchangeDocument(path, false);
        DesktopContext copy = Inserted(path);
        Assert.Equal("Report", copy.FirstExistingWish.Name);
        Assert.Null(copy.FirstExistingWish.Next);
        Assert.Empty(copy.GetAlphabeticPlaces());
        document.WriteExchangeDocument(path, true);
        Assert.Equal("Work", Inserted(path).FirstExistingWish.Name);
    }

    /// <summary>
    /// Cases in order: plain text, a different root element, a task with an unknown place, an event
    /// with an unknown task, a non-numeric importance, a two-character hours value against Rich's
    /// 84 characters, and a place with no id.
    /// </summary>
    [Theory]
    [InlineData("not xml at all")]
    [InlineData("<other-format/>")]
    [InlineData("<life-balance-exchange><task id='1' name='A' place='9'/></life-balance-exchange>")]
    [InlineData("<life-balance-exchange><event task='9'/></life-balance-exchange>")]
    [InlineData("<life-balance-exchange><task id='1' name='A' importance='high'/></life-balance-exchange>")]
    [InlineData("<life-balance-exchange><place id='1' name='P' hours='00'/></life-balance-exchange>")]
    [InlineData("<life-balance-exchange><place name='P'/></life-balance-exchange>")]
    public void AFileThatIsNotAnExchangeFileThrowsAndLeavesTheDocumentAsItWas(string text)
    {
        DesktopContext document = Inserted(Write("good.lbe", Rich));
        // The serial number marks the queue before the failed insert. An unchanged number means no
        // action was recorded.
        int serial = document.ActionQueue.CurrentSerialNumber;
        string bad = Write("bad.lbe", text);
        Assert.Throws<InvalidDataException>(() => document.Perform("Insert Exchange File", new InsertExchangeFileAction(document, bad)));
        Assert.Equal(serial, document.ActionQueue.CurrentSerialNumber);
        // Two places and no second top-level task show that the good insert is intact and nothing
        // from the bad file was added.
        Assert.Equal(2, document.GetAlphabeticPlaces().Length);
        Assert.Null(document.FindExistingToplevelWishByIndex(1));
    }

    [Fact]
    public void TheShippedSampleDataIsAnExchangeFile()
    {
        // The sample is read from the test output folder, so it must be copied there with the
        // tests.
        string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "New Sample Data.lbe");
        DesktopContext document = Inserted(sample);
        Assert.Equal("Health", document.FirstExistingWish.Name);
        Assert.Equal(4, document.GetAlphabeticPlaces().Length);
    }

    // ------------------------------------------------------------------ the jobs, in the running program

    static LBForm Window()
    {
        ProgramDriver.Start();
        // A null path opens a window without a file.
        return ProgramDriver.Open(null);
    }

    [Fact]
    public void OpeningAnExchangeFileMakesAnUntitledDocumentHoldingIt()
    {
        ProgramDriver.Start();
        LBForm window = ProgramDriver.Open(Write("OpenExchange.lbe", Rich));
        // Waits on the title, since the load shows there. A null Filename confirms that the
        // exchange file did not become the document's file.
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => window.Text).Contains("Untitled"));
        Assert.Null(window.Context.Filename);
        Assert.Equal("Work", ProgramDriver.OnWindow(window, () => window.Context.FirstExistingWish.Name));
        FilesTests.Close(window);
    }

    [Fact]
    public void NewSampleDataReadsTheSampleFileBesideTheProgram()
    {
        LBForm window = Window();
        // The menu item reads the sample beside the program's assembly. It is copied there from
        // the test folder when missing.
        string beside = Path.Combine(Path.GetDirectoryName(typeof(LBForm).Assembly.Location), "New Sample Data.lbe");
        if (!File.Exists(beside))
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "New Sample Data.lbe"), beside);
        // The window list taken before choosing the item lets Added find the one window the
        // command opens.
        var before = ProgramDriver.Windows();
        ProgramDriver.Choose(window, "sampleDataItem");
        LBForm sample = FilesTests.Added(before);
        Assert.Equal(4, ProgramDriver.OnWindow(sample, () => sample.Context.GetAlphabeticPlaces().Length));
        // A document freshly loaded from the sample is expected to count as unmodified.
        Assert.False(ProgramDriver.OnWindow(sample, () => sample.IsModified));
        FilesTests.Close(sample);
        FilesTests.Close(window);
    }

    [Fact]
    public void InsertExchangeFileMergesItAsOneUndoableAction()
    {
        LBForm window = Window();
        FilesTests.Pick(window, "insertFileDialog", "insertFileDialog_FileOk", Write("Insert.lbe", Rich));
        Assert.Equal("Work", ProgramDriver.OnWindow(window, () => window.Context.FirstExistingWish.Name));
        // A single undo removes everything the dialog inserted.
        ProgramDriver.OnWindow(window, () => window.Context.ActionQueue.Undo());
        Assert.Null(ProgramDriver.OnWindow(window, () => window.Context.FirstExistingWish));
        FilesTests.Close(window);
    }

    [Fact]
    public void InsertingAFileThatIsNotAnExchangeFileNamesItAndInsertsNothing()
    {
        LBForm window = Window();
        // The answer helper runs on a separate task started before the pick. Its result is the
        // message text, which must name the file and say it is not an exchange file.
        System.Threading.Tasks.Task<string> error = System.Threading.Tasks.Task.Run(() => ProgramDriver.Answer("notes.lbe", DialogResult.OK));
        FilesTests.Pick(window, "insertFileDialog", "insertFileDialog_FileOk", Write("notes.lbe", "plain text"));
        Assert.Contains("not a Life Balance exchange file", error.Result);
        // After the error the document is still empty.
        Assert.Null(ProgramDriver.OnWindow(window, () => window.Context.FirstExistingWish));
        FilesTests.Close(window);
    }

    [Fact]
    public void ExportExchangeFileWritesTheDocument()
    {
        LBForm window = Window();
        FilesTests.Pick(window, "insertFileDialog", "insertFileDialog_FileOk", Write("Export.lbe", Rich));
        string exported = Path.Combine(Folder, "Export-out.lbe");
        // Reinserting the exported file into a new document checks what the export dialog wrote.
        FilesTests.Pick(window, "exportFileDialog", "exportFileDialog_FileOk", exported);
        Assert.Equal("Work", Inserted(exported).FirstExistingWish.Name);
        FilesTests.Close(window);
    }
}
