/// <summary>
/// Owns one GCHandle stored as a 32-bit value; Module1 uses this slot to hold its load messages.
/// CloneSlot allocates a new handle to the same target, so the source and the copy are freed
/// independently. ReleaseSlot frees the handle and zeroes the slot, and a zero slot throws when
/// converted back, so each slot must be released exactly once.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4), Microsoft.VisualC.DebugInfoInPDB, System.Runtime.CompilerServices.NativeCppClass, Microsoft.VisualC.MiscellaneousBits(65)]
internal struct HandleSlot {
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void CloneSlot(HandleSlot* target, HandleSlot* source) {
        nint sourceHandle = new System.IntPtr(*(int*)source);
        System.IntPtr clonedHandle;
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)sourceHandle;
        clonedHandle = (nint)System.Runtime.InteropServices.GCHandle.Alloc(handle.Target);
        *(int*)target = (int)clonedHandle.ToPointer();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void ReleaseSlot(HandleSlot* slot) {
        nint pointer = new System.IntPtr(*(int*)slot);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Free();
        *(int*)slot = 0;
    }
}
