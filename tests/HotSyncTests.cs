/*
 * HotSync: the HotSync menu and settings, the install form, the conduit pipe around a sync, the
 * second start's handover, sync conflicts and the merge rule. The HotSync stand-in folder is a
 * temporary one named by LIFE_BALANCE_HOTSYNC while a test needs a user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Life_Balance;
using Raltenex.Installer;
using Raltenex.Palm;
using RenreVo;
using Xunit;

/// <summary>HotSync: users and settings, install, the conduit pipe, the second start, sync conflicts (J3, J55, J59-J62, J77-J79).</summary>
public class HotSyncTests
{
    /// <summary>A HotSync folder holding one user, Pat (ID 7), while the test runs.</summary>
    sealed class HotSyncFolder : IDisposable
    {
        internal readonly User Pat;

        internal HotSyncFolder()
        {
            string folder = Path.Combine(ProgramDriver.Home, "hotsync");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "users"), "7 Pat\n");
            Environment.SetEnvironmentVariable("LIFE_BALANCE_HOTSYNC", folder);
            Pat = new User(0);
        }

        /// <summary>Later windows find no HotSync user again.</summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("LIFE_BALANCE_HOTSYNC", null);
        }
    }

    /// <summary>A saved document of sample data, with the places Office and Shop.</summary>
    static string Saved(string name)
    {
        DesktopContext document = new DesktopContext();
        document.CreateInitialData();
        new NewPlaceAction(document, "Office").Do();
        new NewPlaceAction(document, "Shop").Do();
        Directory.CreateDirectory(ProgramDriver.Home);
        string path = Path.Combine(ProgramDriver.Home, name);
        document.SaveAs(path);
        return path;
    }

    /// <summary>A document as the program saves it, with its window's layout: sample data with the places Office and Shop.</summary>
    static string SavedByProgram(string name)
    {
        ProgramDriver.Start();
        // Dialogs are shown only once the splash screen has gone, as a user would see them.
        Thread splash = (Thread)typeof(LifeBalanceApplication).GetField("mSplashThread", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        ProgramDriver.WaitFor(() => !splash.IsAlive);
        LBForm window = ProgramDriver.Open(null);
        string path = Path.Combine(ProgramDriver.Home, name);
        ProgramDriver.OnWindow(window, () =>
        {
            LifeBalanceDocument document = window.Context;
            document.CreateInitialData();
            new NewPlaceAction(document, "Office").Do();
            new NewPlaceAction(document, "Shop").Do();
            document.SaveAs(path);
            window.IsModified = false;
            window.Close();
        });
        return path;
    }

    static DesktopContext Read(string path)
    {
        DesktopContext document = new DesktopContext();
        document.Read(path);
        return document;
    }

    static Place PlaceNamed(Context document, string name)
    {
        return Array.Find(document.GetAlphabeticPlaces(), p => p.Name == name);
    }

    /// <summary>The desktop's, the handheld's and the last synced copy of one saved document.</summary>
    static DesktopContext[] Copies(string name)
    {
        string path = Saved(name);
        return new DesktopContext[] { Read(path), Read(path), Read(path) };
    }

    /// <summary>Each existing wish as its name, level and parent's name.</summary>
    static HashSet<string> Outline(DesktopContext document)
    {
        HashSet<string> outline = new HashSet<string>();
        for (Wish wish = document.FirstExistingWish; wish != null; wish = wish.Next)
            if (wish.Exists)
                outline.Add(wish.Name + "|" + wish.Level + "|" + (wish.Parent == null ? "" : wish.Parent.Name));
        return outline;
    }

    static void DeletePlace(DesktopContext document, string name)
    {
        new SelectPlaceAction(document, PlaceNamed(document, name)).Do();
        new DeletePlaceAction(document, null).Do();
    }

    static T OpenForm<T>() where T : Form
    {
        T found = null;
        ProgramDriver.WaitFor(() =>
        {
            try
            {
                foreach (Form form in Application.OpenForms)
                    if (form is T && form.IsHandleCreated && form.Visible)
                        found = (T)form;
            }
            catch (InvalidOperationException)
            {
                // A form opened or closed meanwhile; look again.
            }
            return found != null;
        });
        return found;
    }

    /// <summary>Sends one line to the program's conduit pipe, as the conduit does; its answer, null for none.</summary>
    static string Tell(string message)
    {
        using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", NamedPipe.PipeName, PipeDirection.InOut))
        {
            pipe.Connect(5000);
            StreamWriter writer = new StreamWriter(pipe);
            writer.Write(message + "\n");
            writer.Flush();
            return new StreamReader(pipe).ReadLine();
        }
    }

    [Fact]
    public void HotSyncMenuListsTheUsersAndTheActionDialogSavesTheUsersChoice()
    {
        string path = SavedByProgram("j59.lbd");
        using (HotSyncFolder folder = new HotSyncFolder())
        {
            LBForm window = ProgramDriver.Open(path);
            MenuItem menu = ProgramDriver.Field<MenuItem>(window, "hotSyncMenu");
            Assert.True(ProgramDriver.OnWindow(window, () => menu.Visible));
            ProgramDriver.OnWindow(window, () => window.GetType().GetMethod("hotSyncMenu_Popup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { menu, EventArgs.Empty }));
            MenuItem item = ProgramDriver.OnWindow(window, () => menu.MenuItems[2]);
            Assert.Equal("Pat...", ProgramDriver.OnWindow(window, () => item.Text));
            window.BeginInvoke((MethodInvoker)delegate { item.PerformClick(); });
            HotSyncActionDialog dialog = OpenForm<HotSyncActionDialog>();
            ProgramDriver.OnWindow(dialog, () =>
            {
                ProgramDriver.Field<RadioButton>(dialog, "doNothingBtn").Checked = true;
                ProgramDriver.Field<CheckBox>(dialog, "setDefaultCheck").Checked = true;
                ProgramDriver.Field<Button>(dialog, "okBtn").PerformClick();
            });
            ProgramDriver.WaitFor(() => !dialog.Visible);
            LBHotSyncSettings saved = new LBHotSyncSettings(folder.Pat);
            Assert.Equal(path, saved.Document);
            Assert.Equal(LBHotSyncSettings.SyncAction.DoNothing, saved.TempAction);
            Assert.Equal(LBHotSyncSettings.SyncAction.DoNothing, saved.PermAction);
            ProgramDriver.OnWindow(window, () => window.Close());
        }
    }

    [Fact]
    public void InstallFormCopiesThePickedFilesIntoTheUsersInstallFolder()
    {
        using (HotSyncFolder folder = new HotSyncFolder())
        {
            LBForm window = ProgramDriver.Start();
            string file = Path.Combine(ProgramDriver.Home, "Planner.prc");
            File.WriteAllText(file, "prc");
            ProgramDriver.Choose(window, "installPalmSoftwareMenuItem");
            PalmInstallForm form = OpenForm<PalmInstallForm>();
            ProgramDriver.OnWindow(form, () =>
            {
                ListBox files = ProgramDriver.Field<ListBox>(form, "fileList");
                files.Items.Add(file);
                files.SelectedIndex = 0;
                ProgramDriver.Field<Button>(form, "installBtn").PerformClick();
                form.Close();
            });
            Assert.Equal("prc", File.ReadAllText(Path.Combine(Path.Combine(folder.Pat.Folder, "install"), "Planner.prc")));
        }
    }

    [Fact]
    public void ASyncSavesAndClosesTheDocumentsWindowThenReopensItWithTheSyncedData()
    {
        string path = SavedByProgram("j61.lbd");
        LBForm window = ProgramDriver.Open(path);
        LifeBalanceDocument document = window.Context;
        ProgramDriver.OnWindow(window, () => document.Perform("New Place", new NewPlaceAction(document, "Gym")));
        Assert.Equal("Y", Tell("(" + path));
        Assert.False(ProgramDriver.OnWindow(window, () => window.Visible));
        DesktopContext file = Read(path);
        Assert.NotNull(PlaceNamed(file, "Gym"));
        new NewPlaceAction(file, "Pool").Do();
        file.SaveAs(path);
        Assert.Equal("Y", Tell(")" + path));
        ProgramDriver.WaitFor(() => ProgramDriver.OnWindow(window, () => window.Visible));
        Assert.NotNull(ProgramDriver.OnWindow(window, () => PlaceNamed(window.Context, "Pool")));
        ProgramDriver.OnWindow(window, () => window.Close());
    }

    [Fact]
    public void ConduitPipeAnswersItsCommandsAndNothingElse()
    {
        ProgramDriver.Start();
        Assert.Equal("N", Tell("Xanything"));
        Assert.Null(Tell(""));
        Assert.Equal("Y", Tell("(/no/such/document.lbd"));
        Assert.Equal("Y", Tell(")/no/such/document.lbd"));
    }

    [Fact]
    public void ASecondStartHandsItsDocumentToTheRunningProgramAndEnds()
    {
        string path = SavedByProgram("j3.lbd");
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "001_LifeBalance.exe") + "\" \"" + path + "\"");
        start.UseShellExecute = false;
        start.RedirectStandardError = true;
        using (Process second = Process.Start(start))
        {
            string errors = second.StandardError.ReadToEnd();
            Assert.True(second.WaitForExit(60000));
            Assert.True(second.ExitCode == 0, errors);
        }
        LBForm opened = null;
        ProgramDriver.WaitFor(() => (opened = ProgramDriver.Windows().Find(w => w.Context.Filename == path)) != null);
        Assert.Equal(path, ConduitMonitor.GetDocumentPath());
        Assert.True(ConduitMonitor.CheckUsername(SystemInformation.UserName));
        ProgramDriver.OnWindow(opened, () => opened.Close());
    }

    [Fact]
    public void AConflictMarksTheTaskAndTheVersionChosenIsKept()
    {
        string path = SavedByProgram("j55.lbd");
        LBForm window = ProgramDriver.Open(path);
        LifeBalanceDocument document = window.Context;
        DesktopContext handheld = Read(path);
        Wish theirs = handheld.FirstExistingWish;
        new SetWishImportanceAction(theirs, 0.9).Do();
        Outline outline = window.WishOutline;
        Wish wish = ProgramDriver.OnWindow(window, () =>
        {
            Wish mine = document.FirstExistingWish;
            document.Perform("Importance", new SetWishImportanceAction(mine, 0.2));
            document.Synchronize(handheld, Read(path), 7, "Pat's handheld");
            return mine;
        });
        Assert.True(wish.HasAnnotations());
        Assert.Equal(new ArrayList { document.ContextID, 7UL }, document.FindAnnotations(wish));
        // A click on the wish's caution icon opens the reconciliation dialog.
        MethodInfo findWidget = typeof(WishList).GetMethod("FindWidget", BindingFlags.NonPublic | BindingFlags.Instance);
        Point icon = new Point(-1, -1);
        ProgramDriver.WaitFor(() => (icon = ProgramDriver.OnWindow(window, () =>
        {
            // The rows are placed when the outline paints.
            outline.Refresh();
            for (int y = 0; y < 100; y++)
                for (int x = 0; x < 40; x++)
                {
                    object[] args = { new Point(x, y), null, Rectangle.Empty };
                    if (findWidget.Invoke(outline, args).ToString() == "Caution" && (Wish)args[1] == wish)
                        return new Point(x, y);
                }
            return new Point(-1, -1);
        })).X >= 0);
        outline.BeginInvoke((MethodInvoker)delegate
        {
            typeof(WishList).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(outline, new object[] { new MouseEventArgs(MouseButtons.Left, 1, icon.X, icon.Y, 0) });
        });
        // The window's dialog answers once its Load has put up a button for each version.
        ReconciliationDialog dialog = ProgramDriver.Field<ReconciliationDialog>(window, "mReconciliationDialog");
        ProgramDriver.WaitFor(() => ProgramDriver.Field<ArrayList>(dialog, "mRadioButtons").Count == 2);
        ProgramDriver.OnWindow(dialog, () =>
        {
            foreach (Control control in dialog.Controls)
                if (control is RadioButton && (ulong)control.Tag == 7)
                    ((RadioButton)control).Checked = true;
            ProgramDriver.Field<Button>(dialog, "okBtn").PerformClick();
        });
        ProgramDriver.WaitFor(() => !ProgramDriver.OnWindow(window, () => wish.HasAnnotations()));
        Assert.Equal(0.9, ProgramDriver.OnWindow(window, () => wish.WishImportance));
        window.BeginInvoke((MethodInvoker)delegate { window.Close(); });
        ProgramDriver.Answer("j55", DialogResult.No);
        ProgramDriver.WaitFor(() => !ProgramDriver.Windows().Contains(window));
    }

    [Fact]
    public void MergeTakesWhatOnlyTheHandheldChangedAndAnnotatesWhatBothChanged()
    {
        DesktopContext[] copies = Copies("changed.lbd");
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
        new NewPlaceAction(copies[1], "Gym").Do();
        new NewPlaceAction(copies[0], "Pool").Do();
        DeletePlace(copies[1], "Office");
        DeletePlace(copies[1], "Shop");
        new SetPlaceNameAction(PlaceNamed(copies[0], "Shop"), "Shop 2").Do();
        copies[0].Synchronize(copies[1], copies[2], 7, "Pat's handheld");
        Assert.Equal(new[] { "Gym", "Home", "Pool", "Shop 2" }, Array.ConvertAll(copies[0].GetAlphabeticPlaces(), p => p.Name));
    }

    [Fact]
    public void TasksTheHandheldAddedComeInWithTheirOutlineBesideTheDesktopsOwn()
    {
        DesktopContext[] copies = Copies("outline.lbd");
        new NewWishAction(copies[1], "Errands", 0).Do();
        new NewWishAction(copies[1], "Stamps", 1).Do();
        new NewWishAction(copies[0], "Taxes", 0).Do();
        copies[0].Synchronize(copies[1], copies[2], 7, "Pat's handheld");
        HashSet<string> desktop = Outline(copies[0]);
        Assert.Subset(desktop, Outline(copies[1]));
        Assert.Contains("Taxes|1|", desktop);
    }
}
