/*
 * The messages the conduit and a second start of the program send to the running program: each
 * has a number registered under its name, as a window message is, and the path of the document
 * concerned is handed over beside it.
 *
 * Windows broadcast these messages to every top-level window and kept the path in memory shared
 * by every process that loaded this library; a named mutex told a second start that the program
 * ran. Mono has neither, so the running program of a user listens on a local pipe named after
 * that user (a Unix socket under Mono): a message is one line, "name TAB user TAB path", answered
 * "Y". The listener keeps the path and the sender's user for the getters below and hands the
 * message to every open form on its own thread, through the form's window procedure, as a
 * broadcast window message would reach it (LBForm handles it in OnNotifyMessage).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public partial class ConduitMonitor
{
    private static readonly List<string> sRegisteredMessages = new List<string>();

    private const string kBeginHotSync = "com.raltenex.life-balance.begin-hotsync";
    private const string kEndHotSync = "com.raltenex.life-balance.end-hotsync";
    private const string kOpenRunningInstance = "com.raltenex.life-balance.open-running-instance";

    /// <summary>The path handed over with the last begin or end HotSync message.</summary>
    private static string sHotSyncDocumentPath = "";

    /// <summary>The path handed over with the last open-running-instance message.</summary>
    private static string sDocumentPath = "";

    /// <summary>The user who sent the last message.</summary>
    private static string sSenderUserName = "";

    /// <summary>The number of the message registered under name: the same for the same name.</summary>
    private static uint RegisterWindowMessage(string name)
    {
        lock (sRegisteredMessages)
        {
            int index = sRegisteredMessages.IndexOf(name);
            if (index < 0)
            {
                sRegisteredMessages.Add(name);
                index = sRegisteredMessages.Count - 1;
            }
            return (uint)(0xC000 + index);
        }
    }

    /// <summary>Sent when a HotSync of a document begins: its window saves and lets go of the file.</summary>
    public static uint GetBeginHotSyncWindowMessage()
    {
        return RegisterWindowMessage(kBeginHotSync);
    }

    /// <summary>Sent when the HotSync of a document ends: its window reads the file again.</summary>
    public static uint GetEndHotSyncWindowMessage()
    {
        return RegisterWindowMessage(kEndHotSync);
    }

    /// <summary>Sent by a second start of the program to the one running, with the document to open.</summary>
    public static uint GetOpenRunningInstanceWindowMessage()
    {
        return RegisterWindowMessage(kOpenRunningInstance);
    }

    /// <summary>The path of the document the HotSync in progress is about.</summary>
    public static string GetHotSyncDocumentPath()
    {
        return sHotSyncDocumentPath;
    }

    /// <summary>The document a second start of the program asked to open; empty for none.</summary>
    public static string GetDocumentPath()
    {
        return sDocumentPath;
    }

    /// <summary>True when the second start came from the same user as this program.</summary>
    public static bool CheckUsername(string userName)
    {
        return userName == sSenderUserName;
    }

    /// <summary>Asks the running program of userName to open documentPath (or just come to the front).</summary>
    public static void BroadcastOpenRunningInstance(string documentPath, string userName)
    {
        // The running program may have another working folder, so a relative path goes as a full one.
        if (documentPath != "")
        {
            documentPath = Path.GetFullPath(documentPath);
        }
        Send(userName, kOpenRunningInstance + "\t" + userName + "\t" + documentPath, 1000);
    }

    /// <summary>
    /// Takes the place of the named mutex: listens for the later starts of userName's program and
    /// returns true, or returns false when a program of that user listens already.
    /// </summary>
    public static bool ClaimRunningInstance(string userName)
    {
        if (Send(userName, null, 0))
        {
            return false;
        }
        NamedPipeServerStream server = new NamedPipeServerStream(PipeName(userName), PipeDirection.InOut, 1, PipeTransmissionMode.Byte);
        Thread listener = new Thread(delegate () { Listen(server); });
        listener.Name = "Running instance";
        listener.IsBackground = true;
        listener.Start();
        return true;
    }

    /// <summary>The name of the pipe the program of userName listens on.</summary>
    private static string PipeName(string userName)
    {
        return "com.raltenex.life-balance.running-instance." + userName;
    }

    /// <summary>
    /// Connects to the program of userName within timeout milliseconds and, when line is not null,
    /// sends it and waits for the answer; false when no program listens.
    /// </summary>
    private static bool Send(string userName, string line, int timeout)
    {
        using (NamedPipeClientStream client = new NamedPipeClientStream(".", PipeName(userName), PipeDirection.InOut))
        {
            try
            {
                client.Connect(timeout);
            }
            catch (TimeoutException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
            if (line != null)
            {
                StreamWriter writer = new StreamWriter(client, new UTF8Encoding(false));
                writer.Write(line + "\n");
                writer.Flush();
                new StreamReader(client, Encoding.UTF8).ReadLine();
            }
            return true;
        }
    }

    /// <summary>Answers one sender after another for as long as the program runs.</summary>
    private static void Listen(NamedPipeServerStream server)
    {
        while (true)
        {
            try
            {
                server.WaitForConnection();
                string line = new StreamReader(server, Encoding.UTF8).ReadLine();
                string name, userName, path;
                if (line != null && ParseMessage(line, out name, out userName, out path))
                {
                    Receive(name, userName, path);
                    StreamWriter writer = new StreamWriter(server, new UTF8Encoding(false));
                    writer.Write("Y\n");
                    writer.Flush();
                }
            }
            catch (IOException)
            {
                // The sender went away; wait for the next one.
            }
            if (server.IsConnected)
            {
                server.Disconnect();
            }
        }
    }

    /// <summary>Splits "name TAB user TAB path" into its three parts; false for a line of another form.</summary>
    private static bool ParseMessage(string line, out string name, out string userName, out string path)
    {
        string[] parts = line.Split(new char[] { '\t' }, 3);
        name = parts[0];
        userName = parts.Length > 1 ? parts[1] : null;
        path = parts.Length > 2 ? parts[2] : null;
        return parts.Length == 3 && (name == kBeginHotSync || name == kEndHotSync || name == kOpenRunningInstance);
    }

    /// <summary>Keeps the path and the sender for the getters and hands the message to every open form.</summary>
    private static void Receive(string name, string userName, string path)
    {
        sSenderUserName = userName;
        if (name == kOpenRunningInstance)
        {
            sDocumentPath = path;
        }
        else
        {
            sHotSyncDocumentPath = path;
        }
        int message = (int)RegisterWindowMessage(name);
        MethodInfo windowProcedure = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic,
            null, new Type[] { typeof(Message).MakeByRefType() }, null);
        foreach (Form form in OpenForms())
        {
            Form target = form;
            try
            {
                target.BeginInvoke((MethodInvoker)delegate
                {
                    windowProcedure.Invoke(target, new object[] { Message.Create(target.Handle, message, IntPtr.Zero, IntPtr.Zero) });
                });
            }
            catch (InvalidOperationException)
            {
                // The form closed meanwhile, or has no window yet.
            }
        }
    }

    /// <summary>The forms open now; the list is read again when a form opens or closes meanwhile.</summary>
    private static List<Form> OpenForms()
    {
        while (true)
        {
            try
            {
                List<Form> forms = new List<Form>();
                foreach (Form form in Application.OpenForms)
                {
                    forms.Add(form);
                }
                return forms;
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
