/*
 * Keeps two static native pointers, a debug destination and a log file, both starting null, beside
 * static setup, teardown and unit-test entry points; mterminate always returns 0.
 */
using Raltenex.Debugging;

unsafe public class ManagedWrapper
{
    /* ------------------------------------------------------------------ *
     * Private variable(s)
     * ------------------------------------------------------------------ */
    
    private static WindowsDebugDestination
        *sDebugDestination = null;
    
    private static WindowsLogFile
        *sDebugLog = null;

    public static void
    minitialize()
    {
    }
    
    public static int
    mterminate()
    {
        return 0;
    }

    static public void
    RunUnitTests()
    {
    }

}
