/*
 * The Palm desktop users (read from the HotSync stand-in folder, see HotSync.Native.cs).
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
