/*
 * Native proxies through which the engine reaches managed objects: storable objects that read and
 * write their own slots, sanity checkers that are told of each problem, and the object locators
 * that map list positions to wishes and places. Also the native data streams and the slot rules
 * every stored object follows: an object is a series of slots (a four-character code, the length
 * of the data and the data) ended by a zero code; a reader skips the slots it does not know and
 * refuses a slot or an object that runs past the end of what holds it.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>A native storable object.</summary>
internal struct StorableObject { }

/// <summary>A native sanity checker.</summary>
internal struct SanityChecker { }

/// <summary>
/// A native input stream; the stream it reads lives in a managed object reached through mStream.
/// mLimit is the end of the slot being read, past which no read of that slot may go.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct DataInputStream
{
    internal LBWindowsPlatform.String mStream;
    internal long mLimit;

    /// <summary>A new native stream reading stream, limited to its end.</summary>
    internal static DataInputStream* New(System.IO.Stream stream)
    {
        DataInputStream* input = (DataInputStream*)NativeHeap.New((uint)sizeof(DataInputStream));
        LBWindowsPlatform.String.Assign(&input->mStream, stream);
        input->mLimit = stream.Length;
        return input;
    }

    internal static void Delete(DataInputStream* input)
    {
        LBWindowsPlatform.String.ReleaseHandle(&input->mStream);
        NativeHeap.Delete(input);
    }

    internal static System.IO.Stream StreamOf(DataInputStream* input)
    {
        return (System.IO.Stream)LBWindowsPlatform.String.Target(&input->mStream);
    }

    /// <summary>
    /// Reads the slots of one object up to its zero end code, handing each to read with its code
    /// and length; the stream is then put at the slot's end, whatever read took of it, so a slot
    /// read returns false for (or a reader that does not know) is skipped. A slot that runs past
    /// the limit, or an object with no end code before it, means the data was cut short.
    /// </summary>
    internal static void ReadSlots(DataInputStream* input, Func<uint, uint, bool> read)
    {
        System.IO.Stream stream = StreamOf(input);
        RenreVo.DataInputStream reader = new RenreVo.DataInputStream(input);
        long limit = input->mLimit;
        while (true)
        {
            if (stream.Position + 4 > limit)
            {
                throw new System.IO.InvalidDataException("The file is incomplete: it ends in the middle of its data.");
            }
            uint code = reader.ReadUInt32();
            if (code == 0)
            {
                return;
            }
            if (stream.Position + 4 > limit)
            {
                throw new System.IO.InvalidDataException("The file is incomplete: it ends in the middle of its data.");
            }
            uint length = reader.ReadUInt32();
            long end = stream.Position + length;
            if (end > limit)
            {
                throw new System.IO.InvalidDataException("The file is incomplete: it ends in the middle of its data.");
            }
            input->mLimit = end;
            try
            {
                read(code, length);
            }
            finally
            {
                input->mLimit = limit;
            }
            if (stream.Position > end)
            {
                throw new System.IO.InvalidDataException("The file is damaged: a part of it is longer than it says.");
            }
            stream.Position = end;
        }
    }
}

/// <summary>A native output stream; the stream it writes lives in a managed object reached through mStream.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct DataOutputStream
{
    internal LBWindowsPlatform.String mStream;

    /// <summary>A new native stream writing stream.</summary>
    internal static DataOutputStream* New(System.IO.Stream stream)
    {
        DataOutputStream* output = (DataOutputStream*)NativeHeap.New((uint)sizeof(DataOutputStream));
        LBWindowsPlatform.String.Assign(&output->mStream, stream);
        return output;
    }

    internal static void Delete(DataOutputStream* output)
    {
        LBWindowsPlatform.String.ReleaseHandle(&output->mStream);
        NativeHeap.Delete(output);
    }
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
    internal static RenreVo.SanityCheckerProxy* NewSanityCheckerProxy(RenreVo.SanityCheckerProxy* proxy, RenreVo.SanityChecker checker)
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

    /// <summary>The managed object a storable object's proxy stands for.</summary>
    private static RenreVo.IStorableObject StorableOf(StorableObject* storable)
    {
        return (RenreVo.IStorableObject)LBWindowsPlatform.String.Target(&((RenreVo.StorableObjectProxy*)storable)->mStorable);
    }

    /// <summary>Reads an object's slots up to its end code, handing each to the object's ReadSlot.</summary>
    internal static void storable_object_read(StorableObject* storable, DataInputStream* stream)
    {
        RenreVo.IStorableObject managed = StorableOf(storable);
        RenreVo.DataInputStream reader = new RenreVo.DataInputStream(stream);
        DataInputStream.ReadSlots(stream, (code, length) => managed.ReadSlot(reader, code, length));
    }

    /// <summary>Writes an object's slots and the end code.</summary>
    internal static void storable_object_write(StorableObject* storable, DataOutputStream* stream)
    {
        RenreVo.DataOutputStream writer = new RenreVo.DataOutputStream(stream);
        StorableOf(storable).WriteSlots(writer);
        writer.WriteData((uint)0);
    }

    /// <summary>Writes an object as one slot of code: its slots and the end code.</summary>
    internal static void storable_object_write_object(StorableObject* storable, DataOutputStream* stream, uint code)
    {
        RenreVo.SlotWriter slot = new RenreVo.SlotWriter(new RenreVo.DataOutputStream(stream), code);
        storable_object_write(storable, stream);
        slot.Close();
    }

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
