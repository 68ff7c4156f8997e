/*
 * The native side of HotSync: the Palm users of this computer, each user's HotSync settings for
 * the program, the text encodings the settings offer, and the named pipe through which the
 * conduit talks to the running program.
 *
 * Palm Desktop's user data is not here; its stand-in is a folder of plain files (the folder named
 * by the environment variable LIFE_BALANCE_HOTSYNC, else "Life Balance/HotSync" in the user's
 * application data folder, ~/.config under Mono):
 *   users                 one line a user, in menu order: the user's ID, a space, the user's name
 *   NAME/settings         the user's settings for the program, one "key=value" a line: Document,
 *                         PermAction, TempAction, Encoding, SaveSnapshots, SnapshotsToKeep
 *   NAME/install/         the handheld files waiting to be installed at the user's next HotSync
 *   NAME/handheld/        the documents on the user's handheld
 *
 * The pipe is named after the user of this computer; under Mono it is a Unix socket and works in
 * byte mode, so a message is one line and so is its answer. The server answers one client at a
 * time: it reads the client's line, writes the answer and lets the client go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace Raltenex.Palm
{
    public partial struct User
    {
        /// <summary>The index-th Palm user of this computer.</summary>
        public User(short index)
        {
            mPalmUserID = NativeMethods.user_id(index);
        }

        /// <summary>The folder of the user's HotSync data: settings, files to install, handheld documents.</summary>
        public string Folder
        {
            get
            {
                return NativeMethods.user_folder(mPalmUserID);
            }
        }
    }
}

namespace RenreVo
{
    public partial class LBHotSyncSettings
    {
        /// <summary>The settings user keeps for the program.</summary>
        public LBHotSyncSettings(Raltenex.Palm.User user) : this()
        {
            NativeMethods.hotsync_settings_read(this, user.ID);
        }

        /// <summary>Keeps the settings for user.</summary>
        public void Save(Raltenex.Palm.User user)
        {
            NativeMethods.hotsync_settings_write(this, user.ID);
        }
    }

    public sealed partial class TextEncoding
    {
        /// <summary>True when this computer can convert text in the code page.</summary>
        public static bool IsAvailable(uint codePage)
        {
            try
            {
                System.Text.Encoding.GetEncoding((int)codePage);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>The name of the code page, as the user sees it.</summary>
        public static string GetEncodingName(uint codePage)
        {
            return System.Text.Encoding.GetEncoding((int)codePage).EncodingName;
        }
    }

    public unsafe partial class NamedPipe
    {
        /// <summary>The name of the pipe of the program of this computer's user.</summary>
        public static readonly string PipeName = "com.raltenex.life-balance.conduit." + Environment.UserName;

        /// <summary>The server end of the program's pipe, waiting for its first client.</summary>
        public NamedPipe()
        {
            mPipe = NativeMethods.named_pipe_construct(PipeName);
        }

        /// <summary>True where this system has named pipes (Windows NT and Unix, not Windows 9x).</summary>
        public static bool NamedPipesSupported()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT || Environment.OSVersion.Platform == PlatformID.Unix;
        }

        /// <summary>Sends message to the program's own pipe and waits for the answer.</summary>
        public static void SendSelfMessage(string message)
        {
            using (NamedPipeClientStream client = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut))
            {
                client.Connect(5000);
                NativeMethods.named_pipe_write_line(client, message);
                NativeMethods.named_pipe_read_line(client);
            }
        }

        /// <summary>Waits for a client and reads its message; null when it sent none.</summary>
        public string ReadMessage()
        {
            return NativeMethods.named_pipe_read_message((NamedPipeRecord*)mPipe);
        }

        /// <summary>Answers the client whose message was read and lets it go.</summary>
        public void WriteResponse(string response)
        {
            NativeMethods.named_pipe_write_response((NamedPipeRecord*)mPipe, response);
        }
    }
}

/// <summary>A native named pipe: the server stream, kept in a handle slot.</summary>
internal struct NamedPipeRecord
{
    internal LBWindowsPlatform.String mServer;
}

internal static unsafe partial class NativeMethods
{
    // ------------------------------------------------------------------ users and settings

    /// <summary>The folder of the HotSync stand-in data.</summary>
    internal static string hotsync_folder()
    {
        string folder = Environment.GetEnvironmentVariable("LIFE_BALANCE_HOTSYNC");
        if (string.IsNullOrEmpty(folder))
        {
            folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Life Balance"), "HotSync");
        }
        return folder;
    }

    /// <summary>The users of the users file, in its order: ID and name; none without the file.</summary>
    private static List<KeyValuePair<uint, string>> users()
    {
        List<KeyValuePair<uint, string>> result = new List<KeyValuePair<uint, string>>();
        string file = Path.Combine(hotsync_folder(), "users");
        if (!File.Exists(file))
        {
            return result;
        }
        foreach (string line in File.ReadAllLines(file))
        {
            string trimmed = line.Trim();
            if (trimmed.Length == 0)
            {
                continue;
            }
            int space = trimmed.IndexOf(' ');
            if (space < 0)
            {
                throw new FormatException("HotSync user without a name: " + trimmed);
            }
            result.Add(new KeyValuePair<uint, string>(uint.Parse(trimmed.Substring(0, space)), trimmed.Substring(space + 1).Trim()));
        }
        return result;
    }

    internal static short user_count()
    {
        return (short)users().Count;
    }

    internal static uint user_id(short index)
    {
        return users()[index].Key;
    }

    internal static string user_name(uint palmUserID)
    {
        foreach (KeyValuePair<uint, string> user in users())
        {
            if (user.Key == palmUserID)
            {
                return user.Value;
            }
        }
        throw new ArgumentException("No HotSync user has the ID " + palmUserID);
    }

    internal static string user_folder(uint palmUserID)
    {
        return Path.Combine(hotsync_folder(), user_name(palmUserID));
    }

    /// <summary>Reads the user's settings file into settings; without the file they keep their defaults.</summary>
    internal static void hotsync_settings_read(RenreVo.LBHotSyncSettings settings, uint userID)
    {
        string file = Path.Combine(user_folder(userID), "settings");
        if (!File.Exists(file))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(file))
        {
            int equals = line.IndexOf('=');
            if (equals < 0)
            {
                continue;
            }
            string value = line.Substring(equals + 1);
            switch (line.Substring(0, equals).Trim())
            {
                case "Document": settings.Document = value.Length > 0 ? value : null; break;
                case "PermAction": settings.PermAction = (RenreVo.LBHotSyncSettings.SyncAction)Enum.Parse(typeof(RenreVo.LBHotSyncSettings.SyncAction), value); break;
                case "TempAction": settings.TempAction = (RenreVo.LBHotSyncSettings.SyncAction)Enum.Parse(typeof(RenreVo.LBHotSyncSettings.SyncAction), value); break;
                case "Encoding": settings.Encoding = int.Parse(value); break;
                case "SaveSnapshots": settings.SaveSnapshots = bool.Parse(value); break;
                case "SnapshotsToKeep": settings.SnapshotsToKeep = int.Parse(value); break;
            }
        }
    }

    /// <summary>Writes settings to the user's settings file, making the user's folder if needed.</summary>
    internal static void hotsync_settings_write(RenreVo.LBHotSyncSettings settings, uint userID)
    {
        string folder = user_folder(userID);
        Directory.CreateDirectory(folder);
        File.WriteAllLines(Path.Combine(folder, "settings"), new string[]
        {
            "Document=" + settings.Document,
            "PermAction=" + ActionName(settings.PermAction),
            "TempAction=" + ActionName(settings.TempAction),
            "Encoding=" + settings.Encoding,
            "SaveSnapshots=" + settings.SaveSnapshots,
            "SnapshotsToKeep=" + settings.SnapshotsToKeep,
        });
    }

    /// <summary>The engine's name of an action (the enum has other names for the same values).</summary>
    private static string ActionName(RenreVo.LBHotSyncSettings.SyncAction action)
    {
        switch (action)
        {
            case RenreVo.LBHotSyncSettings.SyncAction.DesktopOverwritesHandheld: return "DesktopOverwritesHandheld";
            case RenreVo.LBHotSyncSettings.SyncAction.HandheldOverwritesDesktop: return "HandheldOverwritesDesktop";
            case RenreVo.LBHotSyncSettings.SyncAction.DoNothing: return "DoNothing";
            default: return "Synchronize";
        }
    }

    // ------------------------------------------------------------------ the named pipe

    /// <summary>A new server end of the pipe name.</summary>
    internal static void* named_pipe_construct(string name)
    {
        NamedPipeRecord* pipe = (NamedPipeRecord*)NativeHeap.New((uint)sizeof(NamedPipeRecord));
        LBWindowsPlatform.String.Assign(&pipe->mServer, new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte));
        return pipe;
    }

    /// <summary>Waits for a client and reads its line; a client that goes without a line, or with an empty one, is let go and null returned.</summary>
    internal static string named_pipe_read_message(NamedPipeRecord* pipe)
    {
        NamedPipeServerStream server = (NamedPipeServerStream)LBWindowsPlatform.String.Target(&pipe->mServer);
        try
        {
            if (!server.IsConnected)
            {
                server.WaitForConnection();
            }
            string line = named_pipe_read_line(server);
            if (!string.IsNullOrEmpty(line))
            {
                return line;
            }
        }
        catch (IOException)
        {
        }
        if (server.IsConnected)
        {
            server.Disconnect();
        }
        return null;
    }

    /// <summary>Writes the answer line to the connected client and disconnects it.</summary>
    internal static void named_pipe_write_response(NamedPipeRecord* pipe, string response)
    {
        NamedPipeServerStream server = (NamedPipeServerStream)LBWindowsPlatform.String.Target(&pipe->mServer);
        try
        {
            named_pipe_write_line(server, response);
        }
        catch (IOException)
        {
            // The client went away before its answer.
        }
        server.Disconnect();
    }

    /// <summary>Writes text and a line end to a pipe, in UTF-8.</summary>
    internal static void named_pipe_write_line(Stream pipe, string text)
    {
        byte[] bytes = new UTF8Encoding(false).GetBytes(text + "\n");
        pipe.Write(bytes, 0, bytes.Length);
        pipe.Flush();
    }

    /// <summary>Reads one UTF-8 line from a pipe, byte by byte so that nothing after it is taken; null at the end.</summary>
    internal static string named_pipe_read_line(Stream pipe)
    {
        List<byte> bytes = new List<byte>();
        while (true)
        {
            int b = pipe.ReadByte();
            if (b < 0)
            {
                return bytes.Count > 0 ? Encoding.UTF8.GetString(bytes.ToArray()) : null;
            }
            if (b == '\n')
            {
                return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
            }
            bytes.Add((byte)b);
        }
    }
}
