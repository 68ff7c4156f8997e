/*
 * The changes the place actions make to a context's places, each told to the views through the
 * context's place events: a place is added (new or back from undo) or taken out, handing its tasks
 * to a replacement place and leaving the places that included it; its name, notes, hours and
 * included places change; a task's place changes. Every change marks the records it touches as
 * modified for sync, and the cursors recompute wherever the to-do list may now differ.
 */
using System;
using System.Collections.Generic;

internal unsafe partial struct PlaceRecord
{
    /// <summary>The place as a wish holds it: null stands for Anywhere.</summary>
    internal static PlaceRecord* ForWish(PlaceRecord* place)
    {
        return place == sAnywhere ? null : place;
    }
}

internal sealed unsafe partial class ContextData
{
    /// <summary>What a place handed on when it was taken out, so that undo can take it back.</summary>
    internal sealed class PlaceHandOver
    {
        internal readonly List<IntPtr> mWishes = new List<IntPtr>();
        internal readonly List<IntPtr> mIncluders = new List<IntPtr>();
    }

    private void TouchPlace(PlaceRecord* place)
    {
        place->mModificationStamp = NewModificationStamp();
    }

    /// <summary>A new place record of this context, listed but not yet told to the views.</summary>
    internal PlaceRecord* NewPlace(string name)
    {
        PlaceRecord* place = PlaceRecord.New(mContext, NewID(), name);
        mPlaces.Add((IntPtr)place);
        return place;
    }

    /// <summary>Makes a listed place exist (again) and tells the views it was created.</summary>
    internal void AddPlace(PlaceRecord* place)
    {
        place->mExistence = (int)RenreVo.RecordExistence.Exists;
        TouchPlace(place);
        RenreVo.Place wrapper = RenreVo.Place.Wrap(place);
        BroadcastPlace(c => c.broadcast_OnCreatedPlace(wrapper));
    }

    /// <summary>
    /// Takes a place out of existence: it is deselected, every wish at it moves to replacement
    /// (Anywhere when null), and the places that included it stop including it.
    /// </summary>
    internal PlaceHandOver RemovePlace(PlaceRecord* place, PlaceRecord* replacement)
    {
        if (replacement == null)
        {
            replacement = PlaceRecord.sAnywhere;
        }
        if (mSelectedPlace == (IntPtr)place)
        {
            Deselect();
        }
        RenreVo.Place oldWrapper = RenreVo.Place.Wrap(place);
        RenreVo.Place replacementWrapper = RenreVo.Place.Wrap(replacement);
        BroadcastPlace(c => c.broadcast_OnDeletingPlace(oldWrapper, replacementWrapper));
        place->mExistence = (int)RenreVo.RecordExistence.Deleted;
        TouchPlace(place);

        PlaceHandOver handOver = new PlaceHandOver();
        foreach (IntPtr p in mWishes)
        {
            if (((WishRecord*)p)->mPlace == place)
            {
                handOver.mWishes.Add(p);
                PutWishAt((WishRecord*)p, replacement);
            }
        }
        foreach (IntPtr p in mPlaces)
        {
            if (PlaceRecord.Included((PlaceRecord*)p).Contains((IntPtr)place))
            {
                handOver.mIncluders.Add(p);
                PutIncluded((PlaceRecord*)p, place, false);
            }
        }
        ChangedCursors();
        TellHandOver(handOver);
        BroadcastPlace(c => c.broadcast_OnDeletedPlace(oldWrapper, replacementWrapper));
        return handOver;
    }

    /// <summary>Brings back a place taken out by RemovePlace, with the wishes and includers it handed on.</summary>
    internal void RestorePlace(PlaceRecord* place, PlaceHandOver handOver)
    {
        AddPlace(place);
        foreach (IntPtr p in handOver.mWishes)
        {
            PutWishAt((WishRecord*)p, place);
        }
        foreach (IntPtr p in handOver.mIncluders)
        {
            PutIncluded((PlaceRecord*)p, place, true);
        }
        ChangedCursors();
        TellHandOver(handOver);
    }

    /// <summary>Tells the views of the wishes and includers whose place changed.</summary>
    private void TellHandOver(PlaceHandOver handOver)
    {
        foreach (IntPtr p in handOver.mWishes)
        {
            ChangedWish((WishRecord*)p, WishChange.Place);
        }
        foreach (IntPtr p in handOver.mIncluders)
        {
            RenreVo.Place wrapper = RenreVo.Place.Wrap((PlaceRecord*)p);
            BroadcastPlace(c => c.broadcast_OnChangedIncludedPlaces(wrapper));
        }
    }

    /// <summary>Renames a place, telling the views before and after.</summary>
    internal void SetPlaceName(PlaceRecord* place, string name)
    {
        RenreVo.Place wrapper = RenreVo.Place.Wrap(place);
        BroadcastPlace(c => c.broadcast_OnRenamingPlace(wrapper, name));
        LBWindowsPlatform.String.ReleaseHandle(&place->mName);
        LBWindowsPlatform.String.Assign(&place->mName, name);
        TouchPlace(place);
        BroadcastPlace(c => c.broadcast_OnRenamedPlace(wrapper));
    }

    internal void SetPlaceNotes(PlaceRecord* place, string notes)
    {
        LBWindowsPlatform.String.ReleaseHandle(&place->mNotes);
        LBWindowsPlatform.String.Assign(&place->mNotes, notes);
        TouchPlace(place);
        RenreVo.Place wrapper = RenreVo.Place.Wrap(place);
        BroadcastPlace(c => c.broadcast_OnChangedPlaceNotes(wrapper));
    }

    /// <summary>Gives a place a copy of hours; which tasks can be done now may change.</summary>
    internal void SetPlaceHours(PlaceRecord* place, Hours* hours)
    {
        NativeMethods.hours_copy(&place->mHours, hours);
        TouchPlace(place);
        ChangedCursors();
        RenreVo.Place wrapper = RenreVo.Place.Wrap(place);
        BroadcastPlace(c => c.broadcast_OnChangedPlaceHours(wrapper));
    }

    /// <summary>
    /// Makes place include other or not; false when it already was as asked and nothing changed.
    /// </summary>
    internal bool SetIncluded(PlaceRecord* place, PlaceRecord* other, bool include)
    {
        if (!PutIncluded(place, other, include))
        {
            return false;
        }
        ChangedCursors();
        RenreVo.Place wrapper = RenreVo.Place.Wrap(place);
        BroadcastPlace(c => c.broadcast_OnChangedIncludedPlaces(wrapper));
        return true;
    }

    private bool PutIncluded(PlaceRecord* place, PlaceRecord* other, bool include)
    {
        List<IntPtr> included = PlaceRecord.Included(place);
        if (included.Contains((IntPtr)other) == include)
        {
            return false;
        }
        if (include)
        {
            included.Add((IntPtr)other);
        }
        else
        {
            included.Remove((IntPtr)other);
        }
        TouchPlace(place);
        return true;
    }

    /// <summary>Moves a wish to place (Anywhere when null or Anywhere).</summary>
    internal void SetWishPlace(WishRecord* record, PlaceRecord* place)
    {
        PutWishAt(record, place);
        ChangedCursors();
        ChangedWish(record, WishChange.Place);
    }

    private void PutWishAt(WishRecord* record, PlaceRecord* place)
    {
        record->mPlace = PlaceRecord.ForWish(place);
        record->mModificationStamp = NewModificationStamp();
    }
}
