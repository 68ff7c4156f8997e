/*
 * The native side of ConduitMonitor: the flag that tells whether the program is running, the C
 * runtime's start and end (nothing to do for managed code), and the Win32 types the externs name.
 */
internal partial class Module
{
    /// <summary>True while the program runs: set by LifeBalanceStarted, cleared by LifeBalanceExited.</summary>
    internal static bool l;

    /// <summary>Starts the C runtime of the library; managed code has none to start.</summary>
    internal static void __crt_dll_initialize()
    {
    }

    /// <summary>Ends the C runtime of the library; managed code has none to end.</summary>
    internal static void __crt_dll_terminate()
    {
    }
}

internal struct _SECURITY_ATTRIBUTES { }

internal struct tagMSG { }

internal struct HWND__ { }
