/*
 * The licence code, beta check, help and About box as the running program meets them (J66, J69,
 * J71, J72); no key is made.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Life_Balance;
using RenreVo;
using Xunit;

/// <summary>Help, licence code, beta check, About (J66, J69, J71, J72).</summary>
public class LicenseTests
{
    static void Close(Form form, DialogResult result)
    {
        form.BeginInvoke((MethodInvoker)delegate { form.DialogResult = result; form.Close(); });
    }

    [Fact]
    public void HelpNamesTheHelpFileBesideTheProgram()
    {
        LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
        HelpProvider help = ProgramDriver.Field<HelpProvider>(window, "lbHelpProvider");
        Assert.EndsWith("Life Balance Help.chm", help.HelpNamespace);
    }

    [Fact]
    public void LicenseCodeShowsTheLaunchCountKeepsTheCodeAndStaysUnlicensed()
    {
        LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
        ProgramDriver.Choose(window, "licenseItem");
        RegistrationDialog dialog = ProgramDriver.Shown<RegistrationDialog>();
        Assert.Contains(LBApplicationPrefs.LaunchCount.ToString(), ProgramDriver.OnWindow(dialog, () => ProgramDriver.Field<Label>(dialog, "messageLabel").Text));
        ProgramDriver.OnWindow(dialog, () => ProgramDriver.Field<TextBox>(dialog, "codeBox").Text = "ABC-123");
        Close(dialog, DialogResult.OK);
        string prefs = Path.Combine(ProgramDriver.Home, "LifeBalance", "LBApplicationPrefs.txt");
        ProgramDriver.WaitFor(() => File.Exists(prefs) && File.ReadAllText(prefs).Contains("LicenseCode=ABC-123"));
        Assert.False(LBApplicationPrefs.LicenseIsValid());
        Assert.True(ProgramDriver.OnWindow(window, () => ProgramDriver.Field<MenuItem>(window, "taskItem").Enabled));
    }

    [Fact]
    public void ANonTestBuildPassesTheBetaCheck()
    {
        Assert.False(LifeBalanceVersion.IsTestBuild);
        Assert.NotNull(ProgramDriver.Start() ?? ProgramDriver.Open(null));
    }

    [Fact]
    public void AboutShowsThePictureTheVersionAndTheCopyright()
    {
        LBForm window = ProgramDriver.Start() ?? ProgramDriver.Open(null);
        ProgramDriver.Choose(window, "aboutItem");
        AboutBox about = ProgramDriver.Shown<AboutBox>(f => f.Text == "About Life Balance");
        string text = ProgramDriver.OnWindow(about, () => ProgramDriver.Field<RichTextBox>(about, "richTextBox1").Text);
        Assert.Contains("Version " + LifeBalanceVersion.VersionString, text);
        Assert.Contains("Copyright", text);
        Assert.NotNull(ProgramDriver.OnWindow(about, () => ProgramDriver.Field<PictureBox>(about, "pictureBox1").Image));
        Close(about, DialogResult.Cancel);
    }
}
