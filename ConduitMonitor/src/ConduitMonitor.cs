/*
 * Exposes static hooks: a save-confirmation flag set by Module.SendAsyncProc, start and exit
 * notifications that set Module.l, and native runtime initialization.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Forms;

#pragma warning disable 1591

public partial class ConduitMonitor
{
    public static bool sFileSaved;

    static ConduitMonitor()
    {
        sFileSaved = false;
    }

    public static void LifeBalanceStarted()
    {
        Module.l = true;
    }

    public static void LifeBalanceExited()
    {
        Module.l = false;
    }

    public static void DLLInitialize()
    {
        Module.__crt_dll_initialize();
    }
}
