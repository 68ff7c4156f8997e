/*
 * The native heap. Every native struct of the engine is allocated here, under whichever name its
 * caller uses: NativeHeap.New, Module.@new, Module1.@new or NativeMethods.operator_new. Memory
 * comes zeroed from Marshal.AllocHGlobal and goes back through the matching delete.
 */
using System;
using System.Runtime.InteropServices;

internal static unsafe class NativeHeap
{
    /// <summary>Allocates size zeroed bytes.</summary>
    internal static void* New(uint size)
    {
        byte* memory = (byte*)Marshal.AllocHGlobal((int)size);
        for (uint i = 0; i < size; i++)
        {
            memory[i] = 0;
        }
        return memory;
    }

    /// <summary>Frees memory from New; null is ignored.</summary>
    internal static void Delete(void* memory)
    {
        if (memory != null)
        {
            Marshal.FreeHGlobal((IntPtr)memory);
        }
    }
}

internal static unsafe partial class Module
{
    internal static void* @new(uint size) { return NativeHeap.New(size); }
    internal static void delete(void* memory) { NativeHeap.Delete(memory); }
}

internal static unsafe partial class Module1
{
    internal static void* @new(uint size) { return NativeHeap.New(size); }
    internal static void delete(void* memory) { NativeHeap.Delete(memory); }
}

internal static unsafe partial class NativeMethods
{
    internal static void* operator_new(uint size) { return NativeHeap.New(size); }
    internal static void operator_delete(void* memory) { NativeHeap.Delete(memory); }
}
