/*
 * The native places: each record has its name and notes, its opening hours (a 42-byte mask of 336
 * half-hour slots, seven days from Sunday) and the places it includes. Anywhere and All Places are
 * two records shared by every context, with the identifiers 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 42)]
internal struct Hours { }

/// <summary>A native place record.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe partial struct PlaceRecord
{
    internal RefcountedObject mRefcount;
    internal Context* mContext;
    internal ulong mID;
    internal int mExistence;
    internal uint mModificationStamp;
    internal LBWindowsPlatform.String mName;
    internal LBWindowsPlatform.String mNotes;
    internal LBWindowsPlatform.String mIncluded;
    internal Hours mHours;

    internal static PlaceRecord* sAnywhere = NewShared(0, "Anywhere");
    internal static PlaceRecord* sAllPlaces = NewShared(1, "All Places");

    private static PlaceRecord* NewShared(ulong id, string name)
    {
        PlaceRecord* place = New(null, id, name);
        NativeMethods.hours_set_slot_range(&place->mHours, 0, 6, 0, 47, true);
        return place;
    }

    /// <summary>A new place record of context, open at all times.</summary>
    internal static PlaceRecord* New(Context* context, ulong id, string name)
    {
        PlaceRecord* place = (PlaceRecord*)NativeHeap.New((uint)sizeof(PlaceRecord));
        place->mRefcount.mRefCount = 1;
        place->mContext = context;
        place->mID = id;
        place->mExistence = (int)RenreVo.RecordExistence.Exists;
        LBWindowsPlatform.String.Assign(&place->mName, name);
        LBWindowsPlatform.String.Assign(&place->mNotes, "");
        LBWindowsPlatform.String.Assign(&place->mIncluded, new List<IntPtr>());
        NativeMethods.hours_set_slot_range(&place->mHours, 0, 6, 0, 47, true);
        return place;
    }

    internal static string Name(PlaceRecord* place)
    {
        return (string)LBWindowsPlatform.String.Target(&place->mName);
    }

    internal static List<IntPtr> Included(PlaceRecord* place)
    {
        return (List<IntPtr>)LBWindowsPlatform.String.Target(&place->mIncluded);
    }

    /// <summary>
    /// True when a wish at wishPlace can be done at place: at Anywhere (null) only wishes that
    /// need no place; at All Places every wish; at a place, wishes that need no place, or need
    /// this place or one it includes, while it is open at when unless closed places count.
    /// </summary>
    internal static bool CanDoAt(PlaceRecord* wishPlace, PlaceRecord* place, bool includeClosed, DateTime when)
    {
        bool anywhereWish = wishPlace == null || wishPlace == sAnywhere;
        if (place == null || place == sAnywhere)
        {
            return anywhereWish;
        }
        if (place == sAllPlaces)
        {
            return true;
        }
        if (!includeClosed && !IsOpenAt(place, when))
        {
            return false;
        }
        return anywhereWish || Includes(place, wishPlace);
    }

    /// <summary>True when place is other or includes it, directly or through included places.</summary>
    internal static bool Includes(PlaceRecord* place, PlaceRecord* other)
    {
        return Includes(place, other, new HashSet<IntPtr>());
    }

    private static bool Includes(PlaceRecord* place, PlaceRecord* other, HashSet<IntPtr> seen)
    {
        if (place == other)
        {
            return true;
        }
        if (!seen.Add((IntPtr)place))
        {
            return false;
        }
        foreach (IntPtr included in Included(place))
        {
            if (Includes((PlaceRecord*)included, other, seen))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>True when the place is open in the half hour that holds when.</summary>
    internal static bool IsOpenAt(PlaceRecord* place, DateTime when)
    {
        return NativeMethods.hours_is_slot_open(&place->mHours, (int)when.DayOfWeek, when.Hour * 2 + when.Minute / 30);
    }
}

internal static unsafe partial class NativeMethods
{
    internal static PlaceRecord* place_anywhere()
    {
        return PlaceRecord.sAnywhere;
    }

    internal static PlaceRecord* place_all_places()
    {
        return PlaceRecord.sAllPlaces;
    }

    /// <summary>Copies a 42-byte mask.</summary>
    internal static void hours_copy(Hours* target, Hours* source)
    {
        Buffer.MemoryCopy(source, target, 42, 42);
    }

    internal static bool hours_is_fully_open(Hours* hours) { return Module1.IsFullyOpen(hours); }
    internal static bool hours_is_fully_closed(Hours* hours) { return Module1.IsFullyClosed(hours); }
    internal static bool hours_is_slot_open(Hours* hours, int day, int slot) { return Module1.IsSlotOpen(hours, day, slot); }
    internal static void hours_set_slot_range(Hours* hours, int startDay, int endDay, int startSlot, int endSlot, bool open) { Module1.SetSlotRange(hours, startDay, endDay, startSlot, endSlot, open); }
}

internal static unsafe partial class NativeMethods
{
    /// <summary>The place of context with identifier id, or null.</summary>
    internal static PlaceRecord* place_find_existing(Context* context, ulong id)
    {
        if (id == 0)
        {
            return PlaceRecord.sAnywhere;
        }
        if (id == 1)
        {
            return PlaceRecord.sAllPlaces;
        }
        foreach (IntPtr p in ContextData.Of(context).mPlaces)
        {
            PlaceRecord* place = (PlaceRecord*)p;
            if (place->mID == id && place->mExistence == (int)RenreVo.RecordExistence.Exists)
            {
                return place;
            }
        }
        return null;
    }

}
