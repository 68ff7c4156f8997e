/*
 * Keeps one GCHandle as a 32-bit value in each 4-byte slot and manages its lifetime. CloneHandle
 * allocates a fresh handle to the same target rather than copying the number, so the source and
 * the copy can each be released on their own. ReleaseHandle frees the handle and zeroes the slot.
 * Converting a zero value back to a GCHandle throws, so each slot must be released exactly once.
 */
namespace LBWindowsPlatform {
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4), Microsoft.VisualC.MiscellaneousBits(64), System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.DebugInfoInPDB]
    internal partial struct String {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CloneHandle(String* target, String* source) {
            nint sourceHandle = new System.IntPtr(*(int*)source);
            System.IntPtr clonedHandle;
            System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)sourceHandle;
            clonedHandle = (nint)System.Runtime.InteropServices.GCHandle.Alloc(handle.Target);
            *(int*)target = (int)clonedHandle.ToPointer();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void ReleaseHandle(String* value) {
            nint pointer = new System.IntPtr(*(int*)value);
            System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
            handle.Free();
            *(int*)value = 0;
        }
    }
}
