/*
 * The Palm desktop users and the iPhone sync server's native parts.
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

internal static unsafe partial class NativeMethods
{
    internal static string user_name(uint palmUserID) { throw new NotImplementedException("NativeMethods.user_name"); }
    internal static short user_count() { throw new NotImplementedException("NativeMethods.user_count"); }
}

internal static unsafe partial class Module1
{
    internal static void mrn(http.server.server* server) { throw new NotImplementedException("Module1.mrn"); }
}
