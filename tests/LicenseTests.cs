/*
 * The licence code, trial reminders, beta check, help and About box as the running program meets
 * them; no key is made: trial states come from documents whose stored creation
 * time is old.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>Help, licence code, trial reminders, beta check, About.</summary>
public class LicenseTests
{
    static void Close(Form form, DialogResult result)
    {
        // BeginInvoke posts the close to the form's thread and returns at once. Setting
        // DialogResult before Close makes ShowDialog return that result.
        form.BeginInvoke((MethodInvoker)delegate { form.DialogResult = result; form.Close(); });
    }

    [Fact]
    public void HelpNamesTheHelpFileBesideTheProgram()
    {
        LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
        HelpProvider help = ProgramDriver.Field<HelpProvider>(window, "lbHelpProvider");
        // Only the end of the path is checked, because the folder it sits in depends on where the
        // program runs from.
        Assert.EndsWith("Life Balance Help.chm", help.HelpNamespace);
    }

    [Fact]
    public void LicenseCodeShowsTheLaunchCountKeepsTheCodeAndStaysUnlicensed()
    {
        LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
        ProgramDriver.Choose(window, "licenseItem");
        RegistrationDialog dialog = ProgramDriver.Shown<RegistrationDialog>();
        Assert.Contains(LBApplicationPrefs.LaunchCount.ToString(), ProgramDriver.OnWindow(dialog, () => ProgramDriver.Field<Label>(dialog, "messageLabel").Text));
        // A made-up code is entered. It is stored but does not license the program.
        ProgramDriver.OnWindow(dialog, () => ProgramDriver.Field<TextBox>(dialog, "codeBox").Text = "ABC-123");
        Close(dialog, DialogResult.OK);
        string prefs = Path.Combine(ProgramDriver.Home, "LifeBalance", "LBApplicationPrefs.txt");
        // The preferences are written once the dialog has closed, so the test polls until the file
        // holds the LicenseCode line.
        ProgramDriver.WaitFor(() => File.Exists(prefs) && File.ReadAllText(prefs).Contains("LicenseCode=ABC-123"));
        Assert.False(LBApplicationPrefs.LicenseIsValid());
        // Being unlicensed during the trial leaves the New Task item on.
        Assert.True(ProgramDriver.OnWindow(window, () => ProgramDriver.Field<MenuItem>(window, "taskItem").Enabled));
    }

    [Fact]
    public void ANonTestBuildPassesTheBetaCheck()
    {
        Assert.False(LifeBalanceVersion.IsTestBuild);
        Assert.NotNull(ProgramDriver.Start() ?? ProgramDriver.Open(null));
    }

    [Fact]
    public void AboutShowsTheNameThePictureTheVersionTheCopyrightAndItsOKButton()
    {
        LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
        ProgramDriver.Choose(window, "aboutItem");
        // The predicate picks the About form by its title.
        AboutBox about = ProgramDriver.Shown<AboutBox>(f => f.Text == "About Life Balance");
        string text = ProgramDriver.OnWindow(about, () => ProgramDriver.Field<RichTextBox>(about, "richTextBox1").Text);
        Assert.StartsWith("Life Balance\nVersion " + LifeBalanceVersion.VersionString, text);
        Assert.Contains("Copyright", text);
        Assert.NotNull(ProgramDriver.OnWindow(about, () => ProgramDriver.Field<PictureBox>(about, "pictureBox1").Image));
        // The OK button must lie wholly inside the box's client area.
        Assert.True(ProgramDriver.OnWindow(about, () => about.ClientRectangle.Contains(ProgramDriver.Field<Button>(about, "OKButton").Bounds)));
        Close(about, DialogResult.Cancel);
    }

    /// <summary>
    /// These hold the creation time and last reminder of trial.lbd, taken when that file is first
    /// saved. Every Aged call searches the file's bytes for them.
    /// </summary>
    static DateTime sMade;
    static TimeSpan sWarned;

    /// <summary>
    /// A document the program saved, with its stored creation time moved age back and its last
    /// reminder at lastWarning left (the file keeps both as big-endian ticks).
    /// </summary>
    static string Aged(string name, TimeSpan age, TimeSpan lastWarning)
    {
        // trial.lbd is saved once. Later calls reuse its bytes and the two cached values.
        string made = Path.Combine(ProgramDriver.Home, "trial.lbd");
        if (!File.Exists(made))
        {
            LBForm window = ProgramDriver.Open(null);
            ProgramDriver.OnWindow(window, () =>
            {
                sMade = window.Context.CreationTime;
                sWarned = window.Context.LastTrialWarning;
                window.Context.SaveAs(made);
            });
            FilesTests.Close(window);
        }
        byte[] bytes = File.ReadAllBytes(made);
        string path = Path.Combine(ProgramDriver.Home, name + ".lbd");
        // The creation time is searched for from the start of the file, as UTC ticks, and set to
        // now minus age. For example, an age of 31 days puts it 31 days back.
        Replace(bytes, 0, sMade.ToUniversalTime().Ticks, (DateTime.UtcNow - age).Ticks);
        // The reminder value is searched for only after the "trwn" tag, so an equal run of eight
        // bytes earlier in the file is not touched.
        Replace(bytes, Find(bytes, System.Text.Encoding.ASCII.GetBytes("trwn"), 0), sWarned.Ticks, lastWarning.Ticks);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    static void Replace(byte[] bytes, int from, long value, long replacement)
    {
        // Reversing BitConverter's bytes turns a little-endian machine's order into the file's
        // big-endian order.
        byte[] old = Enumerable.Reverse(BitConverter.GetBytes(value)).ToArray();
        // Exactly eight bytes are overwritten, at the first match found at or after from.
        Array.Copy(Enumerable.Reverse(BitConverter.GetBytes(replacement)).ToArray(), 0, bytes, Find(bytes, old, from), 8);
    }

    static int Find(byte[] bytes, byte[] part, int from)
    {
        // The search tries every start at which part still fits, counting matching bytes until one
        // differs. The first full match wins.
        for (int i = from; i + part.Length <= bytes.Length; i++)
        {
            int same = 0;
            while (same < part.Length && bytes[i + same] == part[same])
                same++;
            if (same == part.Length)
                return i;
        }
        // When the value is absent, the test fails here instead of writing a file left unchanged.
        throw new InvalidDataException("not in the file");
    }

    /// <summary>Starts the program and closes its windows, so that each load below is the only window drawing.</summary>
    static void StartAlone()
    {
        ProgramDriver.Start();
        foreach (LBForm window in ProgramDriver.Windows())
            FilesTests.Close(window);
    }

    static int Loads()
    {
        // The private static counter of attempted opens is read by reflection. Load compares it
        // before and after, to tell when a load has finished.
        return (int)typeof(LifeBalanceApplication).GetField("sAttemptedOpenCount", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>Opens path as the program does; gives the window and the message its load showed (null: none).</summary>
    static LBForm Load(string path, out string message)
    {
        // The window list is taken first, so that FilesTests.Added can pick out the window the
        // load makes.
        List<LBForm> before = ProgramDriver.Windows();
        int loads = Loads();
        ProgramDriver.BeginOpen(path);
        RegistrationDialog dialog = null;
        // The check's dialog holds up the load, which counts as done only once it is closed.
        ProgramDriver.WaitFor(() => Loads() > loads || (dialog = ProgramDriver.Showing<RegistrationDialog>()) != null);
        message = null;
        if (dialog != null)
        {
            message = ProgramDriver.OnWindow(dialog, () => ProgramDriver.Field<Label>(dialog, "messageLabel").Text);
            Close(dialog, DialogResult.Cancel);
            // Closing the dialog lets the held load finish, and the counter then rises.
            ProgramDriver.WaitFor(() => Loads() > loads);
        }
        return FilesTests.Added(before);
    }

    [Fact]
    public void EachReminderShowsAsTheTrialCrossesItAndNotAgainBeforeTheNext()
    {
        StartAlone();
        // Each threshold, in days of the trial left, is paired with the text its reminder shows.
        // For example, threshold 7 expects "1 week".
        string[] shown = { "2 weeks", "1 week", "6 days", "5 days", "4 days", "3 days", "2 days", "1 day", "16 hours" };
        int[] thresholds = { 21, 14, 7, 6, 5, 4, 3, 2, 1 };
        for (int i = 0; i < thresholds.Length; i++)
        {
            // 0.3 days past the threshold, last reminded 0.3 days before it.
            LBForm window = Load(Aged("t" + thresholds[i], TimeSpan.FromDays(30 - thresholds[i] + 0.3), TimeSpan.FromDays(thresholds[i] + 0.3)), out string message);
            Assert.Contains("Your trial ends in " + shown[i] + ".", message);
            TimeSpan stored = ProgramDriver.OnWindow(window, () => window.Context.LastTrialWarning);
            // The load stores the time left as the new last reminder: the threshold minus 0.3
            // days, give or take 0.01.
            Assert.InRange(stored.TotalDays, thresholds[i] - 0.31, thresholds[i] - 0.29);
            FilesTests.Close(window);
        }
        // An age of 20 days leaves 10 days. The last reminder at 13.7 days is already past the
        // 14-day threshold, and 7 days is not reached yet, so nothing shows.
        LBForm quiet = Load(Aged("between", TimeSpan.FromDays(20), TimeSpan.FromDays(13.7)), out string none);
        Assert.Null(none);
        Assert.True(ProgramDriver.OnWindow(quiet, () => ProgramDriver.Field<MenuItem>(quiet, "taskItem").Enabled));
        FilesTests.Close(quiet);
    }

    /// <summary>Sets the zone the clock reads, as TZ does for the program (null: the computer's).</summary>
    static void Zone(string zone)
    {
        Environment.SetEnvironmentVariable("TZ", zone);
        // ClearCachedData drops the cached local zone, so TimeZoneInfo.Local is read again under
        // the new TZ.
        TimeZoneInfo.ClearCachedData();
    }

    [Fact]
    public void ADocumentMadeNowIsInItsTrialWhenReadInAZoneFurtherWest()
    {
        StartAlone();
        // The test's own TZ is kept, to be restored in finally even when an assertion fails.
        string path = Path.Combine(ProgramDriver.Home, "tokyo.lbd"), own = Environment.GetEnvironmentVariable("TZ");
        try
        {
            Zone("Asia/Tokyo");
            // The document is saved while the clock reads Tokyo time, then loaded under a zone
            // several hours behind.
            new DesktopContext().SaveAs(path);
            Zone("America/New_York");
            LBForm window = Load(path, out string message);
            Assert.Null(message);
            Assert.True(ProgramDriver.OnWindow(window, () => ProgramDriver.Field<MenuItem>(window, "taskItem").Enabled));
            FilesTests.Close(window);
        }
        finally
        {
            Zone(own);
        }
    }

    /// <summary>-365: a stored creation time a year after now counts as past the trial too.</summary>
    [Theory]
    [InlineData(31)]
    [InlineData(-365)]
    public void AfterTheTrialEveryLoadSaysSoAndTheGatedCommandsAreOff(int age)
    {
        StartAlone();
        // The last reminder is left half a day from the end. An age of 31 days is past the trial,
        // and -365 puts the creation time a year ahead.
        string path = Aged("expired" + age, TimeSpan.FromDays(age), TimeSpan.FromDays(0.5));
        // Loading twice checks that the message shows on every load, not only on the first.
        for (int load = 0; load < 2; load++)
        {
            LBForm window = Load(path, out string message);
            Assert.Contains("trial of Life Balance has ended", message);
            MenuItem fileMenu = ProgramDriver.Field<MenuItem>(window, "fileMenu");
            // OnPopup is protected, so it is called by reflection. It recomputes the menu's
            // enabled items as opening the File menu would.
            ProgramDriver.OnWindow(window, () => typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fileMenu, new object[] { EventArgs.Empty }));
            foreach (string item in new[] { "taskItem", "subtaskItem", "insertExchangeItem", "exportItem" })
                Assert.False(ProgramDriver.OnWindow(window, () => ProgramDriver.Field<MenuItem>(window, item).Enabled), item);
            ProgramDriver.OnWindow(window, () => ProgramDriver.Field<TabControl>(window, "TabsControl").SelectedTab = ProgramDriver.Field<TabPage>(window, "ToDoTab"));
            Assert.False(ProgramDriver.OnWindow(window, () => ProgramDriver.Field<Button>(window, "updateBtn").Enabled));
            FilesTests.Close(window);
        }
    }
}
