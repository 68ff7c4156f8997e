/*
 * Views an 8-byte native handle whose bytes from offset 4 hold a completion record pointer, and
 * releases one reference on that record when the pointer is not null.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct CompletionHandle
{
    public static void ReleaseCompletion(CompletionHandle* handle)
    {
        CompletionRecord* record = *(CompletionRecord**)((byte*)handle + 4);
        if (record != null)
        {
            NativeMethods.refcounted_object_release((RefcountedObject*)record);
        }
    }
}
