/*
 * STAND-IN for Palm HotSync Manager running the program's conduit, for one HotSync user; neither
 * is rebuilt here, nor is the handheld. The handheld is a folder: the documents it holds are in the
 * user's handheld/ folder of the HotSync stand-in folder (see RenreVo/src/Native/HotSync.Native.cs
 * for its layout), and synced/ beside it keeps each document as both sides held it after their
 * last sync.
 *
 *     mono Conduit.exe "<HotSync user name>"
 *
 * It reads the user's settings, and unless their action is "do nothing" it tells the running
 * program over its named pipe that the sync of the user's document begins ("(" and the path; the
 * program saves and closes the document and answers "Y"), saves a snapshot of the document when
 * the settings ask for it, does what the action says, and tells the program that the sync ends
 * (")" and the path; the program reopens the document). With no program running it works on the
 * file alone. The actions:
 *   Synchronize                the engine merges the handheld's copy into the document (the first
 *                              time, the document goes to the handheld), then both hold the result
 *   DesktopOverwritesHandheld  the document is copied to the handheld
 *   HandheldOverwritesDesktop  the handheld's copy is copied over the document
 * The action chosen for one HotSync goes back to the user's default afterwards.
 * Exit code: 0 done, 1 the sync failed, 2 wrong arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using Raltenex.Palm;
using RenreVo;

public static class Conduit
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: Conduit.exe <HotSync user name>");
            return 2;
        }
        User? found = null;
        for (short index = 0; index < User.Count; index++)
        {
            if (new User(index).Name == args[0])
            {
                found = new User(index);
            }
        }
        if (found == null)
        {
            Console.Error.WriteLine("No HotSync user is named " + args[0] + ".");
            return 2;
        }
        User user = found.Value;
        LBHotSyncSettings settings = new LBHotSyncSettings(user);
        string document = settings.Document;
        if (document == null || settings.TempAction == LBHotSyncSettings.SyncAction.DoNothing)
        {
            Console.WriteLine("Nothing to do for " + user.Name + ".");
            EndOneTimeAction(user, settings);
            return 0;
        }

        NamedPipeClientStream program = Connect();
        if (program != null && Tell(program, "(" + document) != "Y")
        {
            Console.Error.WriteLine("The program did not let go of " + document + ".");
            return 1;
        }
        int result = 0;
        try
        {
            if (settings.SaveSnapshots)
            {
                SaveSnapshot(user, document, settings.SnapshotsToKeep);
            }
            FileStep(user, document, settings.TempAction);
            Console.WriteLine(settings.TempAction + " done for " + user.Name + ".");
        }
        catch (Exception error)
        {
            Console.Error.WriteLine("The sync failed: " + error.Message);
            result = 1;
        }
        if (program != null)
        {
            // Each message has a connection of its own; the program answers and lets it go.
            NamedPipeClientStream end = Connect();
            if (end != null)
            {
                Tell(end, ")" + document);
            }
        }
        if (result == 0)
        {
            EndOneTimeAction(user, settings);
        }
        return result;
    }

    /// <summary>Does what the action says to the document and the handheld's copy of it.</summary>
    static void FileStep(User user, string document, LBHotSyncSettings.SyncAction action)
    {
        string name = Path.GetFileName(document);
        string handheld = Path.Combine(Path.Combine(user.Folder, "handheld"), name);
        string synced = Path.Combine(Path.Combine(user.Folder, "synced"), name);
        Directory.CreateDirectory(Path.GetDirectoryName(handheld));
        Directory.CreateDirectory(Path.GetDirectoryName(synced));
        switch (action)
        {
            case LBHotSyncSettings.SyncAction.Synchronize:
                if (File.Exists(handheld) && File.Exists(synced))
                {
                    DesktopContext desktopCopy = Read(document);
                    desktopCopy.Synchronize(Read(handheld), Read(synced), user.ID, user.Name + "'s handheld");
                    desktopCopy.SaveAs(document);
                }
                File.Copy(document, handheld, true);
                File.Copy(document, synced, true);
                break;
            case LBHotSyncSettings.SyncAction.DesktopOverwritesHandheld:
                File.Copy(document, handheld, true);
                File.Copy(document, synced, true);
                break;
            case LBHotSyncSettings.SyncAction.HandheldOverwritesDesktop:
                File.Copy(handheld, document, true);
                File.Copy(handheld, synced, true);
                break;
        }
    }

    static DesktopContext Read(string path)
    {
        DesktopContext document = new ProgramDocument();
        document.Read(path);
        return document;
    }

    /// <summary>
    /// A document that keeps the slots of the program's own (its window's layout and views) as
    /// they were read and writes them back, so that a merged document opens as it was left.
    /// </summary>
    sealed class ProgramDocument : DesktopContext
    {
        readonly List<KeyValuePair<uint, byte[]>> mSlots = new List<KeyValuePair<uint, byte[]>>();

        protected override void ReadSlot(DataInputStream stream, uint code, uint length)
        {
            byte[] data = new byte[length];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = stream.ReadByte();
            }
            mSlots.Add(new KeyValuePair<uint, byte[]>(code, data));
        }

        protected override void WriteSlots(DataOutputStream stream)
        {
            foreach (KeyValuePair<uint, byte[]> slot in mSlots)
            {
                SlotWriter writer = new SlotWriter(stream, slot.Key);
                foreach (byte b in slot.Value)
                {
                    stream.WriteData(b);
                }
                writer.Close();
            }
        }
    }

    /// <summary>Copies the document into the user's snapshots/ folder, keeping the newest count copies.</summary>
    static void SaveSnapshot(User user, string document, int count)
    {
        string folder = Path.Combine(user.Folder, "snapshots");
        Directory.CreateDirectory(folder);
        string stem = Path.GetFileNameWithoutExtension(document);
        File.Copy(document, Path.Combine(folder, stem + " " + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + Path.GetExtension(document)), true);
        string[] snapshots = Directory.GetFiles(folder, stem + " *");
        Array.Sort(snapshots, StringComparer.Ordinal);
        for (int i = 0; i < snapshots.Length - Math.Max(count, 0); i++)
        {
            File.Delete(snapshots[i]);
        }
    }

    /// <summary>The action chosen for one HotSync gives way to the user's default.</summary>
    static void EndOneTimeAction(User user, LBHotSyncSettings settings)
    {
        if (settings.TempAction != settings.PermAction)
        {
            settings.TempAction = settings.PermAction;
            settings.Save(user);
        }
    }

    /// <summary>A connection to the running program's pipe, or null when no program runs.</summary>
    static NamedPipeClientStream Connect()
    {
        NamedPipeClientStream client = new NamedPipeClientStream(".", NamedPipe.PipeName, PipeDirection.InOut);
        try
        {
            client.Connect(1000);
            return client;
        }
        catch (TimeoutException)
        {
            client.Dispose();
            return null;
        }
    }

    /// <summary>Sends one line to the program and returns its one-line answer; null when it gave none.</summary>
    static string Tell(NamedPipeClientStream program, string message)
    {
        using (program)
        {
            try
            {
                StreamWriter writer = new StreamWriter(program, new System.Text.UTF8Encoding(false));
                writer.Write(message + "\n");
                writer.Flush();
                return new StreamReader(program).ReadLine();
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
