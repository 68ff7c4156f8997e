/*
 * HotSync: the HotSync menu and settings, the install form, the conduit pipe around a sync, the
 * second start's handover, sync conflicts, and the merge rule. The HotSync stand-in folder is a
 * temporary one named by LIFE_BALANCE_HOTSYNC while a test needs a user. Each test works in one
 * window of the program and closes it: windows on several threads race in Mono's X11 layer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Life_Balance;
using Raltenex.Installer;
using Raltenex.Palm;
using RenreVo;
using Xunit;

/// <summary>HotSync: users and settings, install, the conduit pipe, the second start, sync conflicts.</summary>
public class HotSyncTests
{
    /// <summary>A HotSync folder holding one user, Pat (ID 7), while the test runs.</summary>
    sealed class HotSyncFolder : IDisposable
    {
        internal readonly User Pat;

        /// <summary>
        /// Writes a users file with one line (ID 7), points LIFE_BALANCE_HOTSYNC at the folder, and
        /// only then creates the User.
        /// </summary>
        internal HotSyncFolder()
        {
            string folder = Path.Combine(ProgramDriver.Home, "hotsync");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "users"), "7 Pat\n");
            Environment.SetEnvironmentVariable("LIFE_BALANCE_HOTSYNC", folder);
            Pat = new User(0);
        }

        /// <summary>
        /// Clears the variable so tests that run afterwards see no HotSync folder.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("LIFE_BALANCE_HOTSYNC", null);
        }
    }

    /// <summary>
    /// Creates the test home if needed and returns a path inside it; the file itself is not
    /// created.
    /// </summary>
    static string Home(string name)
    {
        Directory.CreateDirectory(ProgramDriver.Home);
        return Path.Combine(ProgramDriver.Home, name);
    }

    /// <summary>Runs call on the window's thread: its first control reaches that thread under Mono.</summary>
    static T On<T>(LBForm window, Func<T> call)
    {
        return ProgramDriver.OnWindow(window.Controls[0], call);
    }

    /// <summary>The program's one window, new, with the task Taxes added, saved as path (Save As).</summary>
    static LBForm Window(string path)
    {
        // If Start returns a first window, it is closed, so the window opened next is the
        // program's only one.
        LBForm first = ProgramDriver.Start();
        if (first != null)
            FilesTests.Close(first);
        LBForm window = ProgramDriver.Open(null);
        // Adding Taxes through Perform gives the new document a task before it is saved as path.
        ProgramDriver.OnWindow(window.Controls[0], () => window.Context.Perform("New Task", new NewWishAction(window.Context, "Taxes", 0)));
        FilesTests.Pick(window, "saveFileDialog", "saveFileDialog_FileOk", path);
        return window;
    }

    /// <summary>The desktop's, the handheld's and the last synced copy of a saved document: sample data, places Office and Shop.</summary>
    static DesktopContext[] Copies(string name)
    {
        // One file is saved and then read three times, so the three copies start out equal but are
        // separate objects that can be changed independently.
        DesktopContext document = new DesktopContext();
        document.CreateInitialData();
        new NewPlaceAction(document, "Office").Do();
        new NewPlaceAction(document, "Shop").Do();
        string path = Home(name);
        document.SaveAs(path);
        return new DesktopContext[] { Read(path), Read(path), Read(path) };
    }

    static DesktopContext Read(string path)
    {
        DesktopContext document = new DesktopContext();
        document.Read(path);
        return document;
    }

    static Place PlaceNamed(Context document, string name)
    {
        // Array.Find returns null when no place has the name, and the tests use that null to show
        // a place is absent.
        return Array.Find(document.GetAlphabeticPlaces(), p => p.Name == name);
    }

    /// <summary>Sends one line to the program's conduit pipe, as the conduit does; its answer, null for none.</summary>
    static string Tell(string message)
    {
        // Waits up to five seconds to connect, then sends the message with a newline and flushes
        // it so the program receives the whole line.
        using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", NamedPipe.PipeName, PipeDirection.InOut))
        {
            pipe.Connect(5000);
            StreamWriter writer = new StreamWriter(pipe);
            writer.Write(message + "\n");
            writer.Flush();
            // The answer is read on its own task and given 60 seconds, so a program that never
            // answers fails with a message and the test does not hang. ReadLine gives null when
            // the pipe closes without a line.
            Task<string> answer = Task.Run(() => new StreamReader(pipe).ReadLine());
            Assert.True(answer.Wait(60000), "the program did not answer " + message);
            return answer.Result;
        }
    }

    /// <summary>Opens the window's HotSync menu as the program does; gives Pat's item (null: the menu is hidden).</summary>
    static MenuItem PatsItem(LBForm window)
    {
        // Calls the private popup handler on the window's thread so it fills the menu. The user's
        // entry is taken to be item 2, and a hidden menu gives null.
        MenuItem menu = ProgramDriver.Field<MenuItem>(window, "hotSyncMenu");
        return On(window, () =>
        {
            typeof(LBForm).GetMethod("hotSyncMenu_Popup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { menu, EventArgs.Empty });
            return menu.Visible ? menu.MenuItems[2] : null;
        });
    }

    [Fact]
    public void HotSyncMenuListsTheUsersAndTheActionDialogSavesTheUsersChoice()
    {
        string path = Home("Settings.lbd");
        using (HotSyncFolder folder = new HotSyncFolder())
        {
            // Pat's handheld uses a code page this computer cannot convert, so the dialog lists none selected.
            LBHotSyncSettings settings = new LBHotSyncSettings(folder.Pat);
            // The encoding is saved in the user's settings before the window opens, and it must
            // still be the same after the dialog saves.
            settings.Encoding = (int)TextEncoding.CharEncodingMacUkraine;
            settings.Save(folder.Pat);
            LBForm window = Window(path);
            MenuItem item = PatsItem(window);
            Assert.Equal("Pat...", item.Text);
            // The click is queued because the dialog it opens is modal; Shown then waits for that
            // dialog.
            window.BeginInvoke((MethodInvoker)delegate { item.PerformClick(); });
            HotSyncActionDialog dialog = ProgramDriver.Shown<HotSyncActionDialog>();
            // A snapshot count that is no number can't be saved: the dialog stays open with the edits.
            TextBox snapshots = ProgramDriver.Field<TextBox>(dialog, "snapshotsToKeepTextBox");
            // All the edits and the OK click happen in one queued call. The snapshot count "ten"
            // is not a number, so OK must show an error and leave the dialog open.
            dialog.BeginInvoke((MethodInvoker)delegate
            {
                ProgramDriver.Field<RadioButton>(dialog, "doNothingBtn").Checked = true;
                ProgramDriver.Field<CheckBox>(dialog, "setDefaultCheck").Checked = true;
                snapshots.Text = "ten";
                ProgramDriver.Field<Button>(dialog, "okBtn").PerformClick();
            });
            ProgramDriver.Answer("Unable to save HotSync settings.", DialogResult.OK);
            // After the error, the dialog must still be visible and keep the chosen radio button.
            Assert.True(ProgramDriver.OnWindow(dialog, () => dialog.Visible && ProgramDriver.Field<RadioButton>(dialog, "doNothingBtn").Checked));
            ProgramDriver.OnWindow(dialog, () =>
            {
                // With a numeric count, OK must close the dialog with DialogResult.OK.
                snapshots.Text = "10";
                ProgramDriver.Field<Button>(dialog, "okBtn").PerformClick();
            });
            ProgramDriver.WaitFor(() => !dialog.Visible);
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // The saved settings are read again from the user: the document is the window's path,
            // the encoding is unchanged, and, with the default box checked, both the temporary and
            // the permanent action are DoNothing.
            LBHotSyncSettings saved = new LBHotSyncSettings(folder.Pat);
            Assert.Equal(path, saved.Document);
            Assert.Equal(LBHotSyncSettings.SyncAction.DoNothing, saved.TempAction);
            Assert.Equal(LBHotSyncSettings.SyncAction.DoNothing, saved.PermAction);
            Assert.Equal(settings.Encoding, saved.Encoding);
            FilesTests.Close(window);
        }
    }

    [Fact]
    public void AnUntitledDocumentIsNotTheDocumentOfAUserWithNone()
    {
        using (HotSyncFolder folder = new HotSyncFolder())
        {
            // Deleting the user's settings file leaves the user with no document, so the untitled
            // window must not show the user's item as checked.
            File.Delete(Path.Combine(folder.Pat.Folder, "settings"));
            LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
            Assert.False(PatsItem(window).Checked);
            FilesTests.Close(window);
        }
    }

    [Fact]
    public void InstallFormCopiesThePickedFilesIntoTheUsersInstallFolder()
    {
        using (HotSyncFolder folder = new HotSyncFolder())
        {
            LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
            string file = Home("Planner.prc");
            File.WriteAllText(file, "prc");
            ProgramDriver.Choose(window, "installPalmSoftwareMenuItem");
            PalmInstallForm form = ProgramDriver.Shown<PalmInstallForm>();
            // Adds the file, selects it, installs it and closes the form, all in one call on the
            // form's thread.
            ProgramDriver.OnWindow(form, () =>
            {
                ListBox files = ProgramDriver.Field<ListBox>(form, "fileList");
                files.Items.Add(file);
                files.SelectedIndex = 0;
                ProgramDriver.Field<Button>(form, "installBtn").PerformClick();
                form.Close();
            });
            // The installed copy must hold the same text, in an install subfolder of the user's
            // folder.
            Assert.Equal("prc", File.ReadAllText(Path.Combine(folder.Pat.Folder, "install", "Planner.prc")));
            FilesTests.Close(window);
        }
    }

    [Fact]
    public void ASyncSavesAndClosesTheDocumentsWindowThenReopensItWithTheSyncedData()
    {
        string path = Home("Sync.lbd");
        LBForm window = Window(path);
        string handheld = Home("Sync handheld.lbd");
        // The handheld copy is taken before Gym is added, so it does not contain Gym.
        File.Copy(path, handheld, true);
        ProgramDriver.OnWindow(window.Controls[0], () => window.Context.Perform("New Place", new NewPlaceAction(window.Context, "Gym")));
        // A message starting with "(" opens a sync: the program answers Y, hides the window and
        // saves the document, so the file on disk now contains Gym.
        Assert.Equal("Y", Tell("(" + path));
        Assert.False(On(window, () => window.Visible));
        Assert.NotNull(PlaceNamed(Read(path), "Gym"));
        // The handheld's copy overwrites the document, as the conduit does.
        File.Copy(handheld, path, true);
        // A message starting with ")" ends the sync: the window shows again with the overwritten
        // file loaded, so Gym is gone.
        Assert.Equal("Y", Tell(")" + path));
        Assert.Equal(new[] { true, false }, On(window, () => new[] { window.Visible, PlaceNamed(window.Context, "Gym") != null }));
        FilesTests.Close(window);
    }

    [Fact]
    public void ThePipesAnswerTheirMessagesAndNothingElse()
    {
        LBForm first = ProgramDriver.Start();
        // A message with an unknown first character is answered N, an empty line gets no answer at
        // all, and either sync message is answered Y even for a path that does not exist.
        Assert.Equal("N", Tell("Xanything"));
        Assert.Null(Tell(""));
        Assert.Equal("Y", Tell("(/no/such/document.lbd"));
        Assert.Equal("Y", Tell(")/no/such/document.lbd"));
        // A second start's message: its name, the user and the path (which may hold a tab), between tabs.
        MethodInfo parse = typeof(ConduitMonitor).GetMethod("ParseMessage", BindingFlags.NonPublic | BindingFlags.Static);
        object[] parts = { "com.raltenex.life-balance.open-running-instance\tPat\t/a\tb.lbd", null, null, null };
        Assert.True((bool)parse.Invoke(null, parts));
        // The path keeps its tab, so only the first two tabs split the message.
        Assert.Equal(new object[] { "Pat", "/a\tb.lbd" }, new[] { parts[2], parts[3] });
        foreach (string other in new[] { "open\tPat\t/a", "com.raltenex.life-balance.end-hotsync\tPat" })
            Assert.False((bool)parse.Invoke(null, new object[] { other, null, null, null }));
        if (first != null)
            FilesTests.Close(first);
    }

    [Fact]
    public void ASecondStartHandsItsDocumentToTheRunningProgramAndEnds()
    {
        string path = Home("SecondStart.lbd");
        LBForm window = Window(path);
        string other = Home("SecondStart copy.lbd");
        File.Copy(path, other, true);
        // Starts a second copy of the program under mono with the copied document as its argument.
        // It must exit with code 0 within 60 seconds, and its error output is used as the failure
        // message.
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "001_LifeBalance.exe") + "\" \"" + other + "\"");
        start.UseShellExecute = false;
        start.RedirectStandardError = true;
        using (Process second = Process.Start(start))
        {
            bool ended = second.WaitForExit(60000);
            if (!ended)
                second.Kill();
            Assert.True(ended && second.ExitCode == 0, second.StandardError.ReadToEnd());
        }
        LBForm opened = null;
        // The running program must open a window on the handed-over file.
        ProgramDriver.WaitFor(() => (opened = ProgramDriver.Windows().Find(w => w.Context.Filename == other)) != null);
        FilesTests.Close(opened);
        FilesTests.Close(window);
    }

    [Fact]
    public void AConflictMarksTheTaskAndTheVersionChosenIsKept()
    {
        string path = Home("Conflict.lbd");
        LBForm window = Window(path);
        // The handheld copy is read from the saved file and given importance 0.9, while the
        // desktop sets 0.2. Syncing with a fresh read as the base makes both copies changed, so
        // the wish gets a conflict.
        DesktopContext handheld = Read(path);
        new SetWishImportanceAction(handheld.FirstExistingWish, 0.9).Do();
        Outline outline = window.WishOutline;
        Wish wish = On(window, () =>
        {
            LifeBalanceDocument document = window.Context;
            document.Perform("Importance", new SetWishImportanceAction(document.FirstExistingWish, 0.2));
            document.Synchronize(handheld, Read(path), 7, "Pat's handheld");
            return document.FirstExistingWish;
        });
        // The wish's caution icon, where the outline painted it; a click on it opens the reconciliation dialog.
        MethodInfo findWidget = typeof(WishList).GetMethod("FindWidget", BindingFlags.NonPublic | BindingFlags.Instance);
        Point icon = Point.Empty;
        // The search is retried after each Refresh until the outline has painted the icon.
        ProgramDriver.WaitFor(() => On(window, () =>
        {
            outline.Refresh();
            for (icon.Y = 0; icon.Y < 100; icon.Y++)
                for (icon.X = 0; icon.X < 40; icon.X++)
                {
                    object[] args = { icon, null, Rectangle.Empty };
                    if (findWidget.Invoke(outline, args).ToString() == "Caution" && (Wish)args[1] == wish)
                        return true;
                }
            return false;
        }));
        outline.BeginInvoke((MethodInvoker)delegate
        {
            // A left mouse-down at the icon's point opens the reconciliation dialog.
            typeof(WishList).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(outline, new object[] { new MouseEventArgs(MouseButtons.Left, 1, icon.X, icon.Y, 0) });
        });
        ReconciliationDialog dialog = ProgramDriver.Field<ReconciliationDialog>(window, "mReconciliationDialog");
        // The wait ends when the dialog lists two versions, one radio button for each.
        ProgramDriver.WaitFor(() => ProgramDriver.Field<System.Collections.ArrayList>(dialog, "mRadioButtons").Count == 2);
        ProgramDriver.OnWindow(dialog, () =>
        {
            // The radio button whose Tag is 7, the user ID passed to Synchronize, is checked
            // before OK is clicked.
            foreach (Control control in dialog.Controls)
                if (control is RadioButton && (ulong)control.Tag == 7)
                    ((RadioButton)control).Checked = true;
            ProgramDriver.Field<Button>(dialog, "okBtn").PerformClick();
        });
        // Once the annotation is gone, the wish must hold the handheld's importance, 0.9.
        ProgramDriver.WaitFor(() => !On(window, () => wish.HasAnnotations()));
        Assert.Equal(0.9, On(window, () => wish.WishImportance));
        FilesTests.Close(window);
    }

    [Fact]
    public void MergeTakesWhatOnlyTheHandheldChangedAndAnnotatesWhatBothChanged()
    {
        DesktopContext[] copies = Copies("changed.lbd");
        // Only the handheld renames Office, so the desktop takes the new name with no annotation.
        // Both copies change the importance, so the desktop keeps 0.2 and an annotation for user 7
        // holds 0.9.
        new SetPlaceNameAction(PlaceNamed(copies[1], "Office"), "Work").Do();
        Wish mine = copies[0].FirstExistingWish;
        new SetWishImportanceAction(mine, 0.2).Do();
        new SetWishImportanceAction(copies[1].FirstExistingWish, 0.9).Do();
        copies[0].Synchronize(copies[1], copies[2], 7, "Pat's handheld");
        Assert.Null(PlaceNamed(copies[0], "Office"));
        Assert.False(PlaceNamed(copies[0], "Work").HasAnnotations());
        Assert.Equal(0.2, mine.WishImportance);
        Assert.Equal(0.9, copies[0].FindAnnotation(mine, 7).WishImportance);
    }

    [Fact]
    public void MergeAddsWhatTheHandheldAddedAndDeletesWhatItDeletedUnlessTheDesktopChangedIt()
    {
        DesktopContext[] copies = Copies("added.lbd");
        // The handheld adds Gym and deletes Office and Shop, while the desktop adds Pool and
        // renames Shop.
        new NewPlaceAction(copies[1], "Gym").Do();
        new NewPlaceAction(copies[0], "Pool").Do();
        foreach (string name in new[] { "Office", "Shop" })
        {
            new SelectPlaceAction(copies[1], PlaceNamed(copies[1], name)).Do();
            // DeletePlaceAction with null deletes the selected place, which is why each place is
            // selected first.
            new DeletePlaceAction(copies[1], null).Do();
        }
        new SetPlaceNameAction(PlaceNamed(copies[0], "Shop"), "Shop 2").Do();
        copies[0].Synchronize(copies[1], copies[2], 7, "Pat's handheld");
        // Office is gone, while Shop survives as Shop 2 because the desktop changed it; Home comes
        // from the sample data. The names are compared in alphabetical order.
        Assert.Equal(new[] { "Gym", "Home", "Pool", "Shop 2" }, Array.ConvertAll(copies[0].GetAlphabeticPlaces(), p => p.Name));
    }

    [Fact]
    public void TasksTheHandheldAddedComeInWithTheirOutlineBesideTheDesktopsOwn()
    {
        DesktopContext[] copies = Copies("outline.lbd");
        // The handheld adds Errands and Stamps, and the desktop adds Taxes, before the merge.
        new NewWishAction(copies[1], "Errands", 0).Do();
        new NewWishAction(copies[1], "Stamps", 1).Do();
        new NewWishAction(copies[0], "Taxes", 0).Do();
        copies[0].Synchronize(copies[1], copies[2], 7, "Pat's handheld");
        // Each existing wish is keyed as name|level|parent name, so the comparison covers both the
        // names and the outline.
        Func<DesktopContext, HashSet<string>> outline = document =>
        {
            HashSet<string> wishes = new HashSet<string>();
            for (Wish wish = document.FirstExistingWish; wish != null; wish = wish.Next)
                if (wish.Exists)
                    wishes.Add(wish.Name + "|" + wish.Level + "|" + (wish.Parent == null ? "" : wish.Parent.Name));
            return wishes;
        };
        // Every handheld entry must be in the desktop, which shows that added tasks keep their
        // level and parent. The desktop's own Taxes must still be there, at level 1 with no
        // parent.
        Assert.Subset(outline(copies[0]), outline(copies[1]));
        Assert.Contains("Taxes|1|", outline(copies[0]));
    }
}
