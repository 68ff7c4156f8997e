/*
 * The native side of HotSync: the Palm users of this computer, each user's HotSync settings for
 * the program, and the named pipe through which the conduit talks to the running program.
 */
using System;

namespace Raltenex.Palm
{
    public partial struct User
    {
        /// <summary>The index-th Palm user of this computer.</summary>
        public User(short index)
        {
            mPalmUserID = NativeMethods.user_id(index);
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
            throw new NotImplementedException("TextEncoding.IsAvailable");
        }

        /// <summary>The name of the code page, as the user sees it.</summary>
        public static string GetEncodingName(uint codePage)
        {
            throw new NotImplementedException("TextEncoding.GetEncodingName");
        }
    }

    public partial class NamedPipe
    {
        public static bool NamedPipesSupported()
        {
            throw new NotImplementedException("NamedPipe.NamedPipesSupported");
        }

        public static void SendSelfMessage(string message)
        {
            throw new NotImplementedException("NamedPipe.SendSelfMessage");
        }

        public string ReadMessage()
        {
            throw new NotImplementedException("NamedPipe.ReadMessage");
        }

        public void WriteResponse(string response)
        {
            throw new NotImplementedException("NamedPipe.WriteResponse");
        }
    }
}

internal static unsafe partial class NativeMethods
{
    internal static uint user_id(short index) { throw new NotImplementedException("NativeMethods.user_id"); }
    internal static void hotsync_settings_read(RenreVo.LBHotSyncSettings settings, uint userID) { throw new NotImplementedException("NativeMethods.hotsync_settings_read"); }
    internal static void hotsync_settings_write(RenreVo.LBHotSyncSettings settings, uint userID) { throw new NotImplementedException("NativeMethods.hotsync_settings_write"); }
}
