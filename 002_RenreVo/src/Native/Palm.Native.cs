/*
 * The Palm desktop users (read from the HotSync stand-in folder, see HotSync.Native.cs) and the
 * iPhone sync server's native parts.
 */
using System;

namespace Raltenex.Palm
{
    public partial struct User
    {
        public string Name
        {
            get
            {
                return NativeMethods.user_name(mPalmUserID);
            }
        }

        private static short User_GetCount()
        {
            return NativeMethods.user_count();
        }
    }
}

internal static unsafe partial class Module1
{
    internal static void mrn(http.server.server* server) { throw new NotImplementedException("Module1.mrn"); }
}
