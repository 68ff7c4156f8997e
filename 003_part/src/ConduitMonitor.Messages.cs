/*
 * The messages the conduit and a second start of the program send to the running program: each
 * has a number registered under its name, as a window message is, and the path of the document
 * concerned is handed over beside it.
 */
using System;
using System.Collections.Generic;

public partial class ConduitMonitor
{
    private static readonly List<string> sRegisteredMessages = new List<string>();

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
        return RegisterWindowMessage("com.raltenex.life-balance.begin-hotsync");
    }

    /// <summary>Sent when the HotSync of a document ends: its window reads the file again.</summary>
    public static uint GetEndHotSyncWindowMessage()
    {
        return RegisterWindowMessage("com.raltenex.life-balance.end-hotsync");
    }

    /// <summary>Sent by a second start of the program to the one running, with the document to open.</summary>
    public static uint GetOpenRunningInstanceWindowMessage()
    {
        return RegisterWindowMessage("com.raltenex.life-balance.open-running-instance");
    }

    /// <summary>The path of the document the HotSync in progress is about.</summary>
    public static string GetHotSyncDocumentPath()
    {
        throw new NotImplementedException("ConduitMonitor.GetHotSyncDocumentPath");
    }

    /// <summary>The document a second start of the program asked to open; empty for none.</summary>
    public static string GetDocumentPath()
    {
        throw new NotImplementedException("ConduitMonitor.GetDocumentPath");
    }

    /// <summary>True when the second start came from the same user as this program.</summary>
    public static bool CheckUsername(string userName)
    {
        throw new NotImplementedException("ConduitMonitor.CheckUsername");
    }

    /// <summary>Asks the running program of userName to open documentPath (or just come to the front).</summary>
    public static void BroadcastOpenRunningInstance(string documentPath, string userName)
    {
        throw new NotImplementedException("ConduitMonitor.BroadcastOpenRunningInstance");
    }
}
