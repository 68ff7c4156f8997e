/*
 * Native proxies through which the engine reaches managed objects: storable objects that read and
 * write their own slots, sanity checkers that are told of each problem, and the object locators
 * that map list positions to wishes and places.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>A native storable object.</summary>
internal struct StorableObject { }

/// <summary>A native sanity checker.</summary>
internal struct SanityChecker { }

/// <summary>A native input stream; the stream it reads lives in a managed object reached through mStream.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct DataInputStream
{
    internal LBWindowsPlatform.String mStream;
}

/// <summary>A native output stream; the stream it writes lives in a managed object reached through mStream.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct DataOutputStream
{
    internal LBWindowsPlatform.String mStream;
}

namespace RenreVo
{
    /// <summary>Native stand-in for a managed storable object.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct StorableObjectProxy
    {
        internal LBWindowsPlatform.String mObject;
        internal LBWindowsPlatform.String mStorable;
    }

    /// <summary>Native stand-in for a managed sanity checker.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct SanityCheckerProxy
    {
        internal LBWindowsPlatform.String mChecker;
    }

    /// <summary>Maps heights in a list to the objects shown there.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal unsafe struct ObjectLocatorBase
    {
        internal int mGap;
        internal int mTotalHeight;
        internal LBWindowsPlatform.String mEntries;

        /// <summary>The objects located, each with the bottom of its row, top to bottom.</summary>
        internal static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<IntPtr, int>> Entries(ObjectLocatorBase* locator)
        {
            return (System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<IntPtr, int>>)LBWindowsPlatform.String.Target(&locator->mEntries);
        }
    }

    internal struct WishObjectLocator { }

    internal struct PlaceObjectLocator { }
}

internal static unsafe partial class Module
{
    /// <summary>Builds the proxy of a managed sanity checker.</summary>
    internal static RenreVo.SanityCheckerProxy* dlb(RenreVo.SanityCheckerProxy* proxy, RenreVo.SanityChecker checker)
    {
        LBWindowsPlatform.String.Assign(&proxy->mChecker, checker);
        return proxy;
    }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>Builds the proxy of a managed storable object.</summary>
    internal static RenreVo.StorableObjectProxy* storable_object_proxy_construct(RenreVo.StorableObjectProxy* proxy, RenreVo.StorableObject managed, RenreVo.IStorableObject storable)
    {
        LBWindowsPlatform.String.Assign(&proxy->mObject, managed);
        LBWindowsPlatform.String.Assign(&proxy->mStorable, storable);
        return proxy;
    }

    internal static void storable_object_read(StorableObject* storable, DataInputStream* stream) { throw new NotImplementedException("NativeMethods.storable_object_read"); }
    internal static void storable_object_write(StorableObject* storable, DataOutputStream* stream) { throw new NotImplementedException("NativeMethods.storable_object_write"); }
    internal static void storable_object_write_object(StorableObject* storable, DataOutputStream* stream, uint code) { throw new NotImplementedException("NativeMethods.storable_object_write_object"); }

    /// <summary>Sets up an empty locator with gap pixels between objects.</summary>
    internal static void object_locator_base_construct(RenreVo.ObjectLocatorBase* locator, int gap)
    {
        locator->mGap = gap;
        locator->mTotalHeight = 0;
        LBWindowsPlatform.String.Assign(&locator->mEntries, new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<IntPtr, int>>());
    }

    /// <summary>Adds an object whose row ends at high, below the ones already located.</summary>
    internal static void object_locator_base_add(RenreVo.ObjectLocatorBase* locator, IntPtr record, int high)
    {
        RenreVo.ObjectLocatorBase.Entries(locator).Add(new System.Collections.Generic.KeyValuePair<IntPtr, int>(record, high));
        locator->mTotalHeight = high;
    }

    /// <summary>The object whose row holds y, with the top and bottom of its row; null past the last row.</summary>
    internal static IntPtr object_locator_base_find(RenreVo.ObjectLocatorBase* locator, int y, out int low, out int high)
    {
        low = 0;
        foreach (System.Collections.Generic.KeyValuePair<IntPtr, int> entry in RenreVo.ObjectLocatorBase.Entries(locator))
        {
            if (y < entry.Value)
            {
                high = entry.Value;
                return entry.Key;
            }
            low = entry.Value + locator->mGap;
        }
        high = low;
        return IntPtr.Zero;
    }

    /// <summary>The top and bottom of an object's row; false when it was not located.</summary>
    internal static bool object_locator_base_locate(RenreVo.ObjectLocatorBase* locator, IntPtr record, out int low, out int high)
    {
        low = 0;
        foreach (System.Collections.Generic.KeyValuePair<IntPtr, int> entry in RenreVo.ObjectLocatorBase.Entries(locator))
        {
            if (entry.Key == record)
            {
                high = entry.Value;
                return true;
            }
            low = entry.Value + locator->mGap;
        }
        high = 0;
        low = 0;
        return false;
    }

    /// <summary>Forgets every object located.</summary>
    internal static void object_locator_base_clear(RenreVo.ObjectLocatorBase* locator)
    {
        locator->mTotalHeight = 0;
        RenreVo.ObjectLocatorBase.Entries(locator).Clear();
    }

    /// <summary>The height of every object located, gaps included.</summary>
    internal static int object_locator_base_total_height(RenreVo.ObjectLocatorBase* locator)
    {
        return locator->mTotalHeight;
    }
}

internal static unsafe partial class NativeMethods
{
    internal static void desktop_context_save(Context* context, RenreVo.DesktopContext document, string filename) { throw new NotImplementedException("NativeMethods.desktop_context_save"); }
}

internal static unsafe partial class NativeMethods
{
    internal static void desktop_context_read(Context* context, RenreVo.DesktopContext document, string filename) { throw new NotImplementedException("NativeMethods.desktop_context_read"); }
    internal static void desktop_context_save_safely(Context* context, RenreVo.DesktopContext document, string filename) { throw new NotImplementedException("NativeMethods.desktop_context_save_safely"); }
    internal static string desktop_context_autosave_filename(string documentPath) { throw new NotImplementedException("NativeMethods.desktop_context_autosave_filename"); }
    internal static void desktop_context_write_exchange(Context* context, string filename, bool whole) { throw new NotImplementedException("NativeMethods.desktop_context_write_exchange"); }
    internal static string desktop_context_remote_description(Context* context, ulong contextID) { throw new NotImplementedException("NativeMethods.desktop_context_remote_description"); }
}
