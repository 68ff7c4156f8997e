/*
 * Declares native Win32 and C runtime functions that the managed code calls directly, plus three
 * managed helpers. SendAsyncProc has the shape of a Win32 message-reply callback and is the only
 * shown code that sets ConduitMonitor.sFileSaved, treating a reply of 1 as a confirmed save.
 * ConduitMonitorDllEnsureInit and ConduitMonitorDllForceTerm start and shut down the native
 * runtime support by forwarding to its initialize and terminate routines.
 */
using System.Runtime.CompilerServices;
using System.Security;

internal partial class Module
{
    /// <summary>
    /// Every extern here has these attributes: Unmanaged marks a native implementation, PreserveSig
    /// passes the native return value through unchanged, and SuppressUnmanagedCodeSecurity skips
    /// the runtime's security stack walk on each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int _DllMainCRTStartup(void* p0, uint p1, void* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int InterlockedExchange(int* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint GetCurrentThreadId();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int __CxxDetectRethrow(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern void* CreateMutexA(_SECURITY_ATTRIBUTES* p0, int p1, sbyte* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int strcmp(sbyte* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint RegisterWindowMessageA(sbyte* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern uint MsgWaitForMultipleObjects(uint p0, void** p1, int p2, uint p3, uint p4);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int DispatchMessageA(tagMSG* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int PeekMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3, uint p4);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern int SyncYieldCycles(ushort p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public static extern uint GetTickCount();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int ReleaseMutex(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SendNotifyMessageA(HWND__* p0, uint p1, uint p2, int p3);

    /// <summary>
    /// Follows the Win32 SendMessageTimeout signature: p4 holds the flags, p5 the timeout in
    /// milliseconds, and p6 receives the reply value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    public unsafe static extern int SendMessageTimeoutA(HWND__* p0, uint p1, uint p2, int p3, uint p4, uint p5, uint* p6);

    /// <summary>
    /// Windows passes the target's reply to this callback in lResult. Only a reply of exactly 1
    /// sets the flag; 0 or any other value leaves it unchanged, so this method never clears it.
    /// </summary>
    public unsafe static void SendAsyncProc(HWND__* hWnd, uint uMsg, uint dwData, int lResult)
    {
        if (lResult == 1)
        {
            ConduitMonitor.sFileSaved = true;
        }
    }

    /// <summary>
    /// Makes the same call as ConduitMonitor.DLLInitialize.
    /// </summary>
    public static void ConduitMonitorDllEnsureInit()
    {
        __crt_dll_initialize();
    }

    /// <summary>
    /// Counterpart to ConduitMonitorDllEnsureInit.
    /// </summary>
    public static void ConduitMonitorDllForceTerm()
    {
        __crt_dll_terminate();
    }
}
