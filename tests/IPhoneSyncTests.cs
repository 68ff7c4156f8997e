/*
 * iPhone sync: the settings turn the sync server on at their port; the server hands out
 * a window's document as an SQLite file and merges the file sent back into the window, done tasks
 * both ways, and opens a file for a document that is not open in a window of its own; and the
 * merge of a task the iPhone changed, added or deleted.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Life_Balance;
using Microsoft.Data.Sqlite;
using RenreVo;
using Xunit;

public class IPhoneSyncTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so this runs before every test. The
    /// settings test later looks for the iphone-sync file under Home/LifeBalance, and that rests on
    /// this variable pointing there.
    /// </summary>
    public IPhoneSyncTests()
    {
        // The documents as last sent are kept beside the user's preferences: in the test folder.
        Directory.CreateDirectory(ProgramDriver.Home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ProgramDriver.Home);
    }

    /// <summary>Turns sync on at a free port through Edit > iPhone Sync Settings; returns the server's address.</summary>
    static string TurnSyncOn(LBForm window)
    {
        // Binding to port 0 lets the system choose a free loopback port. The listener is stopped
        // at once so that the sync server can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ProgramDriver.Choose(window, "iPhoneSyncSettingsItem");
        IPhoneSyncSettingsDialog dialog = ProgramDriver.Shown<IPhoneSyncSettingsDialog>();
        // The dialog's controls are set on the dialog's own thread, because WinForms controls may
        // only be touched on the thread that created them.
        ProgramDriver.OnWindow(dialog, () =>
        {
            ProgramDriver.Field<CheckBox>(dialog, "enabledCheck").Checked = true;
            ProgramDriver.Field<TextBox>(dialog, "portBox").Text = port.ToString();
            ProgramDriver.Field<Button>(dialog, "okBtn").PerformClick();
        });
        string server = "http://127.0.0.1:" + port + "/";
        // The server may not be listening yet when OK has been clicked, so the root address is
        // fetched until a GET succeeds. WebException covers both a refused connection and an error
        // status.
        ProgramDriver.WaitFor(() => { try { new WebClient().DownloadString(server); return true; } catch (WebException) { return false; } });
        return server;
    }

    /// <summary>The program's first window (a new one once the program's windows are closed).</summary>
    static LBForm Window()
    {
        // The ?? opens a new window on an unnamed document only when Start gives null.
        return ProgramDriver.Start() ?? ProgramDriver.Open(null);
    }

    /// <summary>Runs sql on the SQLite file, with the values as parameters $0, $1, ...; returns the first value it selects.</summary>
    static object Execute(string file, string sql, params object[] values)
    {
        // Pooling=False lets disposing the connection close the file. The tests then read, rewrite
        // or upload the file straight after Execute returns.
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
        using (SqliteCommand command = connection.CreateCommand())
        {
            connection.Open();
            command.CommandText = sql;
            // Each value is bound to the placeholder of its index. For example, Execute(f, "UPDATE
            // Tasks SET Name = $0 WHERE ID = $1", "Run", 5L) binds $0 to "Run" and $1 to 5.
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("$" + i, values[i]);
            // ExecuteScalar gives the first column of the first row, or null for UPDATE, INSERT
            // and DELETE. SQLite integers come back as long, which is why a test compares against
            // 1L.
            return command.ExecuteScalar();
        }
    }

    [Fact]
    public void SettingsTurnSyncOnAtTheirPortAndAreKept()
    {
        LBForm window = Window();
        string server = TurnSyncOn(window);
        // ContextID is read on the window's thread, like every other read of the window's
        // document.
        ulong id = ProgramDriver.OnWindow(window, () => window.Context.ContextID);
        // The root listing carries each offered document's ID followed by a tab, so this checks
        // that the window's document is among them.
        Assert.Contains(id + "\t", new WebClient().DownloadString(server));
        // The kept settings are two lines: the state, then the port the server was started on.
        Assert.Equal(new[] { "on", new Uri(server).Port.ToString() }, File.ReadAllLines(Path.Combine(ProgramDriver.Home, "LifeBalance", "iphone-sync")));
    }

    [Fact]
    public void ATaskChangedInTheFetchedFileShowsInTheWindowOnceSentBack()
    {
        LBForm window = Window();
        LifeBalanceDocument context = window.Context;
        Wish task = ProgramDriver.OnWindow(window, () =>
        {
            // A fresh window may hold no task, so one is made first. Either way, the first
            // existing task is the one renamed on the phone.
            if (context.FirstExistingWish == null)
                context.Perform("New Task", new NewWishAction(context, "New Task", 0));
            return context.FirstExistingWish;
        });
        string document = TurnSyncOn(window) + context.ContextID;
        // A file the merge refuses leaves the document as it was: not changed, its undo kept.
        int serial = ProgramDriver.OnWindow(window, () => context.ActionQueue.CurrentSerialNumber);
        // Three bytes are not an SQLite database, so the server answers with an error status,
        // which WebClient raises as a WebException.
        Assert.Throws<WebException>(() => new WebClient().UploadData(document, new byte[] { 1, 2, 3 }));
        Assert.Equal(serial, ProgramDriver.OnWindow(window, () => context.ActionQueue.CurrentSerialNumber));
        string file = Path.Combine(ProgramDriver.Home, "fetched.sqlite");
        File.WriteAllBytes(file, new WebClient().DownloadData(document));
        // The task's ID is cast to long to match SQLite's 64-bit integer column.
        Execute(file, "UPDATE Tasks SET Name = $0 WHERE ID = $1", "Renamed on the phone", (long)task.ID);
        // The send arrives on the server's thread; the merge, and the windows it updates, run on the windows' thread.
        System.Threading.Thread windows = ProgramDriver.OnWindow(window, () => System.Threading.Thread.CurrentThread), merged = null;
        // The handler records which thread raises the name-change notification during the merge.
        ProgramDriver.OnWindow(window, () => context.OnChangedWishName += renamed => merged = System.Threading.Thread.CurrentThread);
        new WebClient().UploadData(document, File.ReadAllBytes(file));
        // Comparing right after UploadData returns means the merge must already have run, on the
        // windows' thread, by the time the server answers.
        Assert.Same(windows, merged);
        Assert.Equal("Renamed on the phone", ProgramDriver.OnWindow(window, () => task.Name));
        // The merge leaves the window marked as changed, which is why the document is saved before
        // the test ends.
        Assert.True(ProgramDriver.OnWindow(window, () => window.IsModified));
        // Saved, so that the window closes without asking.
        ProgramDriver.OnWindow(window, () => context.SaveAs(Path.Combine(ProgramDriver.Home, "synced.lbd")));
    }

    [Fact]
    public void ATaskTickedInTheProgramIsDoneInTheFetchedFileAndOneTickedInTheFileIsDoneInTheWindow()
    {
        LBForm window = Window();
        LifeBalanceDocument context = window.Context;
        Wish inProgram = ProgramDriver.OnWindow(window, () =>
        {
            // A level of 0 puts the new task after the current selection, and the new task becomes
            // the selected one, which is what the lambda returns.
            context.Perform("New Task", new NewWishAction(context, "Ticked in the program", 0));
            return context.SelectedWish;
        });
        // The menu item acts through the window's message loop, so the test waits until the tick
        // has taken effect.
        ProgramDriver.Choose(window, "completeMenuItem");
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => inProgram.WishIsDone));
        Wish onPhone = ProgramDriver.OnWindow(window, () =>
        {
            context.Perform("New Task", new NewWishAction(context, "Ticked on the phone", 0));
            return context.SelectedWish;
        });
        string document = TurnSyncOn(window) + context.ContextID;
        string file = Path.Combine(ProgramDriver.Home, "ticked.sqlite");
        File.WriteAllBytes(file, new WebClient().DownloadData(document));
        // The program's tick reaches the file as Done = 1, read back as a long.
        Assert.Equal(1L, Execute(file, "SELECT Done FROM Tasks WHERE ID = $0", (long)inProgram.ID));
        Execute(file, "UPDATE Tasks SET Done = 1 WHERE ID = $0", (long)onPhone.ID);
        // The time is taken before the upload. The check below allows one second of slack, so the
        // completion must be stamped no earlier than the send.
        DateTime sent = DateTime.Now;
        new WebClient().UploadData(document, File.ReadAllBytes(file));
        ProgramDriver.OnWindow(window, () =>
        {
            // Done as by its check box: a completion at the time it came, which earns credit and
            // is the time the task was last done.
            Assert.True(onPhone.WishIsDone);
            Assert.True(onPhone.MostRecentCompletion >= sent.AddSeconds(-1));
            Assert.Equal(onPhone.MostRecentCompletion, onPhone.WishLastDone);
            Assert.True(onPhone.TotalActualCredits(DateTime.Now) > 0);
            Assert.True(inProgram.WishIsDone);
            context.SaveAs(Path.Combine(ProgramDriver.Home, "ticked.lbd"));
        });
    }

    [Fact]
    public void ATaskAddedOnTheIPhoneGetsASliceAndAColourOfItsOwn()
    {
        LBForm window = Window();
        LifeBalanceDocument context = window.Context;
        ProgramDriver.OnWindow(window, () => context.Perform("New Task", new NewWishAction(context, "On the desktop", 0)));
        string document = TurnSyncOn(window) + context.ContextID;
        string file = Path.Combine(ProgramDriver.Home, "added.sqlite");
        File.WriteAllBytes(file, new WebClient().DownloadData(document));
        // No ID is given, so SQLite assigns one. Level 1 makes the row a top-level task, and Done
        // = 1 marks it done.
        Execute(file, "INSERT INTO Tasks (Level, Name, Done) VALUES (1, $0, 1)", "Added on the phone");
        new WebClient().UploadData(document, File.ReadAllBytes(file));
        ActualPieChart actual = ProgramDriver.Field<ActualPieChart>(window, "actualPieChart");
        ProgramDriver.OnWindow(window, () =>
        {
            Wish added = null;
            int slices = 0;
            System.Collections.Generic.HashSet<System.Drawing.Color> colours = new System.Collections.Generic.HashSet<System.Drawing.Color>();
            // The walk steps from section to section and counts them. It leaves added on the last
            // one, which must be the phone's task, appended at the end.
            for (Wish wish = context.FirstExistingWish; wish != null; wish = wish.NextExistingSection, slices++)
            {
                added = wish;
                colours.Add(LifeBalanceDocument.GetWishColor(wish));
            }
            Assert.Equal("Added on the phone", added.Name);
            // Every section has a colour unlike the others, so the set of colours is as large as
            // the count of sections.
            Assert.Equal(slices, colours.Count);
            System.Collections.ArrayList angles = ProgramDriver.Field<System.Collections.ArrayList>(actual, "mAngles");
            // The chart keeps one angle more than there are slices, as boundaries. For example,
            // five sections give six angles.
            Assert.Equal(slices + 1, angles.Count);
            // The last boundary lying past the one before it means the new task's slice has a
            // width.
            Assert.True((int)angles[slices] > (int)angles[slices - 1]);
            context.SaveAs(Path.Combine(ProgramDriver.Home, "added.lbd"));
        });
    }

    [Fact]
    public void AFileForADocumentNotOpenOpensInANormalVisibleWindow()
    {
        LBForm window = Window();
        string file;
        // The document made by Sent is open in no window, so the upload names an ID the windows do
        // not hold.
        DesktopContext sent = Sent(out file);
        int count = ProgramDriver.Windows().Count;
        // TurnSyncOn runs inside the argument, after the window count has been taken, and its
        // address gets the sent document's ID added.
        new WebClient().UploadData(TurnSyncOn(window) + sent.ContextID, File.ReadAllBytes(file));
        ProgramDriver.WaitFor(() => ProgramDriver.Windows().Count > count);
        // The new window is expected at the end of the list, at the index the count had before the
        // upload.
        LBForm opened = ProgramDriver.Windows()[count];
        ProgramDriver.OnWindow(opened, () =>
        {
            Assert.True(opened.Width >= 300 && opened.Height >= 300);
            Assert.True(Screen.FromControl(opened).WorkingArea.Contains(opened.Bounds));
            opened.Context.SaveAs(Path.Combine(ProgramDriver.Home, "opened.lbd"));
        });
    }

    /// <summary>A document of the initial tasks, sent to the iPhone as file.</summary>
    static DesktopContext Sent(out string file)
    {
        DesktopContext document = new DesktopContext();
        document.CreateInitialData();
        // The "N" format gives 32 hex digits without dashes, so each call writes a file of its
        // own.
        file = Path.Combine(ProgramDriver.Home, Guid.NewGuid().ToString("N") + ".sqlite");
        // The file is written in the same form the phone fetches from the server.
        document.SaveAsSQLite(file);
        return document;
    }

    [Fact]
    public void MergeTakesATaskTheIPhoneChangedAndKeepsOneOnlyTheDesktopChanged()
    {
        string file;
        DesktopContext document = Sent(out file);
        // Two neighbouring tasks are used: one is changed only in the file, the other only on the
        // desktop.
        Wish phones = document.FirstExistingWish, desktops = phones.Next;
        Execute(file, "UPDATE Tasks SET Notes = $0 WHERE ID = $1", "Every day", (long)phones.ID);
        // Do() is called directly, outside the undo queue, so only the document's task holds the
        // new name.
        new SetWishNameAction(desktops, "Run").Do();
        document.SyncWithSQLite(file);
        Assert.Equal("Every day", phones.Notes);
        Assert.Equal("Run", desktops.Name);
        // The desktop-only rename comes through the merge with no annotations on the task.
        Assert.False(desktops.HasAnnotations());
    }

    [Fact]
    public void MergeAddsATaskTheIPhoneAddedUnderTheTaskBeforeIt()
    {
        string file;
        DesktopContext document = Sent(out file);
        Wish last = null, added = null;
        // The walk keeps the last top-level task in outline order.
        for (Wish wish = document.FirstExistingWish; wish != null; wish = wish.Next)
            if (wish.Level == 1)
                last = wish;
        // The row is appended with only a level. The merge must hang it under the nearest level-1
        // task before it, which is the last one found above.
        Execute(file, "INSERT INTO Tasks (Level, Name) VALUES (2, $0)", "Stretch");
        document.SyncWithSQLite(file);
        // Exists is checked because the walk along Next can meet tasks that no longer exist.
        for (Wish wish = document.FirstExistingWish; wish != null; wish = wish.Next)
            if (wish.Exists && wish.Name == "Stretch")
                added = wish;
        Assert.Equal(last.Name, added.Parent.Name);
    }

    [Fact]
    public void MergeDeletesATaskTheIPhoneDeleted()
    {
        string file;
        DesktopContext document = Sent(out file);
        Wish deleted = document.FirstExistingWish.Next;
        Execute(file, "DELETE FROM Tasks WHERE ID = $0", (long)deleted.ID);
        document.SyncWithSQLite(file);
        Assert.False(deleted.Exists);
        Assert.True(document.FirstExistingWish.Exists);
    }
}
