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
    internal struct ObjectLocatorBase
    {
        internal int mGap;
        internal int mTotalHeight;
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
    }

    /// <summary>Forgets every object located.</summary>
    internal static void object_locator_base_clear(RenreVo.ObjectLocatorBase* locator)
    {
        locator->mTotalHeight = 0;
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
