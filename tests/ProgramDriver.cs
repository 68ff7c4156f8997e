/*
 * Runs the program inside the tests as it runs for a user: Main starts it (once a test run, with
 * the user's preferences in a temporary folder) on a thread of its own, where every window opens,
 * and the tests click menu items and read the windows on that thread. Message boxes are answered
 * as a user would answer them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Life_Balance;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class ProgramDriver
{
    static bool sStarted;

    /// <summary>The first task of the first window the start opened.</summary>
    public static string FirstWindowTask;

    /// <summary>
    /// The program finds its string table in the assembly that started the process; in a test
    /// run that is the test host, so the table is handed over from the program's assembly.
    /// </summary>
    static ProgramDriver()
    {
        typeof(StrUtils).GetField("sResources", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, new System.Resources.ResourceManager("Life_Balance.strings", typeof(LBForm).Assembly));
        // Fonts the windows' threads made are freed twice by libgdiplus when the finalizers run
        // at the end of the test run; the run ends before them, once its results are sent.
        AppDomain.CurrentDomain.ProcessExit += delegate { _exit(0); };
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    static extern void _exit(int status);

    /// <summary>A folder of its own for the user's preferences and files of this test run.</summary>
    public static readonly string Home = Path.Combine(Path.GetTempPath(), "lb-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Starts the program with args unless it runs already; returns the first window, or null when
    /// the program ran already and its windows are closed.
    /// </summary>
    public static LBForm Start(params string[] args)
    {
        lock (typeof(ProgramDriver))
        {
            if (sStarted && Windows().Count == 0)
            {
                return null;
            }
            if (!sStarted)
            {
                Directory.CreateDirectory(Home);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
                MethodInfo main = typeof(LifeBalanceApplication).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                // Main dispatches the windows' messages until the last window closes; the thread then
                // goes on dispatching, for the windows later tests open through the program's opener.
                Thread program = new Thread(() => { main.Invoke(null, new object[] { args }); Application.Run(); });
                program.SetApartmentState(ApartmentState.STA);
                program.IsBackground = true;
                program.Start();
                sStarted = true;
            }
        }
        WaitFor(() => Windows().Count > 0);
        if (FirstWindowTask == null)
        {
            LBForm first = Windows()[0];
            FirstWindowTask = OnWindow(first, () => { RenreVo.Wish wish = ((LifeBalanceDocument)first.Context).FirstExistingWish; return (object)wish == null ? null : wish.Name; });
        }
        return Windows()[0];
    }

    /// <summary>The open windows, in the order their documents opened.</summary>
    public static List<LBForm> Windows()
    {
        List<LBForm> windows = new List<LBForm>();
        // The list is copied while windows close on their thread; a slot emptied meanwhile copies as null.
        foreach (LifeBalanceDocument document in LifeBalanceDocument.OpenDocuments.ToArray())
        {
            LBForm window = document?.TopLevel;
            if (window != null && window.IsHandleCreated && window.Visible)
            {
                windows.Add(window);
            }
        }
        return windows;
    }

    public static void WaitFor(Func<bool> condition, int seconds = 60)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out waiting for the program");
            Thread.Sleep(50);
        }
    }

    /// <summary>Runs call on the window's own thread; a window that does not answer fails the test.</summary>
    public static T OnWindow<T>(Control window, Func<T> call)
    {
        IAsyncResult result = window.BeginInvoke(call);
        Assert.True(result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(60)), "the window did not answer");
        return (T)window.EndInvoke(result);
    }

    public static void OnWindow(Control window, System.Action call)
    {
        OnWindow(window, () => { call(); return true; });
    }

    /// <summary>A private field of a window, such as one of its menu items.</summary>
    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>Chooses a menu item of a window, as a click would.</summary>
    public static void Choose(LBForm window, string item)
    {
        MenuItem menuItem = Field<MenuItem>(window, item);
        window.BeginInvoke((MethodInvoker)delegate { menuItem.PerformClick(); });
    }

    /// <summary>
    /// Presses key in control as the keyboard does under Mono: the key goes down in the control,
    /// then the character it types comes to the same control.
    /// </summary>
    public static void Press(Control control, Keys key, char typed)
    {
        MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
        OnWindow(control, () =>
        {
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero) });
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x102, (IntPtr)typed, IntPtr.Zero) });
        });
    }

    /// <summary>Starts opening a window on path as the program does (null: a new document), without waiting for it.</summary>
    public static void BeginOpen(string path)
    {
        Activator.CreateInstance(typeof(LBForm).GetNestedType("LBFormOpener", BindingFlags.NonPublic | BindingFlags.Public), new object[] { path });
    }

    /// <summary>Opens a window on path as the program does (null: a new document).</summary>
    public static LBForm Open(string path)
    {
        int count = Windows().Count;
        BeginOpen(path);
        WaitFor(() => Windows().Count > count);
        List<LBForm> windows = Windows();
        return windows[windows.Count - 1];
    }

    /// <summary>Waits for a message box whose text holds text, answers it with button, and returns its text.</summary>
    public static string Answer(string text, DialogResult button)
    {
        Form box = null;
        WaitFor(() => (box = FindMessageBox(text)) != null);
        string shown = OnWindow(box, () => MessageText(box));
        box.BeginInvoke((MethodInvoker)delegate
        {
            box.DialogResult = button;
            box.Close();
        });
        return shown;
    }

    /// <summary>A form of type T on the screen that which takes (any, when null), or null.</summary>
    public static T Showing<T>(Func<T, bool> which = null) where T : Form
    {
        return OpenForms().OfType<T>().FirstOrDefault(form => form.IsHandleCreated && form.Visible && (which == null || which(form)));
    }

    /// <summary>Waits for a form of type T on the screen that which takes (any, when null), and returns it.</summary>
    public static T Shown<T>(Func<T, bool> which = null) where T : Form
    {
        T found = null;
        WaitFor(() => (found = Showing(which)) != null);
        return found;
    }

    static Form FindMessageBox(string text)
    {
        foreach (Form form in OpenForms())
        {
            if (form.GetType().Name.Contains("MessageBox") && form.IsHandleCreated && MessageText(form).Contains(text))
            {
                return form;
            }
        }
        return null;
    }

    static string MessageText(Form box)
    {
        FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        return field != null ? (string)field.GetValue(box) : box.Text;
    }

    static List<Form> OpenForms()
    {
        List<Form> forms = new List<Form>();
        try
        {
            foreach (Form form in Application.OpenForms)
            {
                forms.Add(form);
            }
        }
        catch (InvalidOperationException)
        {
            // The list changed while it was read; the caller asks again.
        }
        return forms;
    }
}
