/*
 * Synchronizing a document with the copy a handheld holds, and the annotations it leaves.
 *
 * An annotation is another version of a record, from another context (the handheld the document
 * was synchronized with): a record of the same kind, of this context but outside its lists, with
 * the existence IsAnnotation. The context keeps, by record, its annotations and, by annotation,
 * the context it came from, and a description of each such context for the user. The user picks
 * the version to keep (the reconciliation dialog): the record takes the annotation's data, or
 * keeps its own, and its annotations go.
 *
 * The merge compares records by identifier and modification stamp with the document as both sides
 * held it after their last sync: a record whose stamp differs from that copy's, or that the copy
 * lacks, changed on that side. A record changed only on the handheld takes the handheld's data; one
 * changed on both keeps the desktop's data and records the handheld's as an annotation; one the
 * handheld added is added (with a new identifier when the desktop added another under the same
 * one); one the handheld deleted is deleted unless the desktop changed it. What changed only on the
 * desktop stays as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed unsafe partial class ContextData
{
    /// <summary>The context each annotation came from, by annotation record.</summary>
    internal readonly Dictionary<IntPtr, ulong> mAnnotationContexts = new Dictionary<IntPtr, ulong>();

    /// <summary>How the user knows each other context the document was synchronized with.</summary>
    internal readonly Dictionary<ulong, string> mRemoteDescriptions = new Dictionary<ulong, string>();

    /// <summary>Records annotation as the version of record that the context contextID holds, in place of an earlier one.</summary>
    internal void AddAnnotation(IntPtr record, IntPtr annotation, ulong contextID)
    {
        List<IntPtr> annotations;
        if (!mAnnotations.TryGetValue(record, out annotations))
        {
            annotations = new List<IntPtr>();
            mAnnotations[record] = annotations;
        }
        IntPtr earlier = FindAnnotation(record, contextID);
        if (earlier != IntPtr.Zero)
        {
            annotations.Remove(earlier);
            mAnnotationContexts.Remove(earlier);
        }
        annotations.Add(annotation);
        mAnnotationContexts[annotation] = contextID;
    }

    /// <summary>The version of record from the context contextID, or zero.</summary>
    internal IntPtr FindAnnotation(IntPtr record, ulong contextID)
    {
        List<IntPtr> annotations;
        if (mAnnotations.TryGetValue(record, out annotations))
        {
            foreach (IntPtr annotation in annotations)
            {
                if (mAnnotationContexts[annotation] == contextID)
                {
                    return annotation;
                }
            }
        }
        return IntPtr.Zero;
    }

    /// <summary>Forgets the annotations of record.</summary>
    internal void RemoveAnnotations(IntPtr record)
    {
        List<IntPtr> annotations;
        if (mAnnotations.TryGetValue(record, out annotations))
        {
            foreach (IntPtr annotation in annotations)
            {
                mAnnotationContexts.Remove(annotation);
            }
            mAnnotations.Remove(record);
        }
    }

    /// <summary>How the user knows the context contextID: the description given at the sync, else its number.</summary>
    internal string RemoteDescription(ulong contextID)
    {
        string description;
        return mRemoteDescriptions.TryGetValue(contextID, out description) ? description : string.Format("Other copy {0:X16}", contextID);
    }
}

internal static unsafe partial class NativeMethods
{
    // ------------------------------------------------------------------ annotations

    /// <summary>The contexts that hold a version of record: this context first, then those of its annotations.</summary>
    internal static ArrayList context_find_annotations(Context* context, IntPtr record)
    {
        ArrayList ids = new ArrayList();
        ids.Add(context->mContextID);
        ContextData data = ContextData.Of(context);
        List<IntPtr> annotations;
        if (data.mAnnotations.TryGetValue(record, out annotations))
        {
            foreach (IntPtr annotation in annotations)
            {
                ids.Add(data.mAnnotationContexts[annotation]);
            }
        }
        return ids;
    }

    /// <summary>The version of record that the context contextID holds, or zero.</summary>
    internal static IntPtr context_find_annotation(Context* context, IntPtr record, ulong contextID)
    {
        return ContextData.Of(context).FindAnnotation(record, contextID);
    }

    /// <summary>Takes record out of the annotation index: its conflict is resolved.</summary>
    internal static void context_remove_annotations(Context* context, IntPtr record)
    {
        ContextData.Of(context).RemoveAnnotations(record);
    }

    // ------------------------------------------------------------------ copying another version

    /// <summary>
    /// The place of context that stands for place (of any context): the one remap gives for its
    /// identifier, else the one with its identifier; null for Anywhere or a place context lacks.
    /// </summary>
    private static PlaceRecord* SamePlace(Context* context, PlaceRecord* place, Dictionary<ulong, IntPtr> remap)
    {
        IntPtr mapped;
        if (place == null)
        {
            return null;
        }
        if (remap != null && remap.TryGetValue(place->mID, out mapped))
        {
            return (PlaceRecord*)mapped;
        }
        return PlaceRecord.ForWish(place_find_existing(context, place->mID));
    }

    /// <summary>Gives target the name, notes, hours and included places of source, without telling anyone.</summary>
    private static void CopyPlaceData(PlaceRecord* target, PlaceRecord* source, Dictionary<ulong, IntPtr> remap)
    {
        DocumentFile.SetString(&target->mName, PlaceRecord.Name(source));
        DocumentFile.SetString(&target->mNotes, (string)LBWindowsPlatform.String.Target(&source->mNotes));
        hours_copy(&target->mHours, &source->mHours);
        List<IntPtr> included = PlaceRecord.Included(target);
        included.Clear();
        foreach (IntPtr p in PlaceRecord.Included(source))
        {
            PlaceRecord* place = SamePlace(target->mContext, (PlaceRecord*)p, remap);
            if (place != null)
            {
                included.Add((IntPtr)place);
            }
        }
    }

    /// <summary>Takes the data of another version of the place, telling the views.</summary>
    internal static void place_copy_from(PlaceRecord* place, PlaceRecord* other)
    {
        CopyPlaceFrom(place, other, null);
    }

    private static void CopyPlaceFrom(PlaceRecord* place, PlaceRecord* other, Dictionary<ulong, IntPtr> remap)
    {
        ContextData data = ContextData.Of(place->mContext);
        RenreVo.Place wrapper = RenreVo.Place.Wrap(place);
        string name = PlaceRecord.Name(other);
        data.BroadcastPlace(c => c.broadcast_OnRenamingPlace(wrapper, name));
        CopyPlaceData(place, other, remap);
        place->mModificationStamp = data.NewModificationStamp();
        data.ChangedCursors();
        data.BroadcastPlace(c => c.broadcast_OnRenamedPlace(wrapper));
        data.BroadcastPlace(c => c.broadcast_OnChangedPlaceNotes(wrapper));
        data.BroadcastPlace(c => c.broadcast_OnChangedPlaceHours(wrapper));
        data.BroadcastPlace(c => c.broadcast_OnChangedIncludedPlaces(wrapper));
    }

    /// <summary>Gives target every field of source but its level, identifier and existence, without telling anyone.</summary>
    private static void CopyWishData(WishRecord* target, WishRecord* source, Dictionary<ulong, IntPtr> remap)
    {
        int level = target->Wish.mLevel;
        target->Wish = source->Wish;
        target->Wish.mLevel = level;
        WishRecord.SetName(target, WishRecord.Name(source));
        WishRecord.SetNotes(target, WishRecord.Notes(source));
        List<DateTime> completions = WishRecord.Completions(target);
        completions.Clear();
        completions.AddRange(WishRecord.Completions(source));
        target->mPlace = SamePlace(target->mContext, source->mPlace, remap);
        target->mLastDone = source->mLastDone;
        target->mScheduledTime = source->mScheduledTime;
        target->mPeriod = source->mPeriod;
        target->mLeadTime = source->mLeadTime;
        target->mDueDate = source->mDueDate;
    }

    /// <summary>Takes the data of another version of the wish, telling the views of each kind of change.</summary>
    internal static void wish_copy_data_from(WishRecord* wish, WishRecord* other)
    {
        CopyWishFrom(wish, other, null);
    }

    private static void CopyWishFrom(WishRecord* wish, WishRecord* other, Dictionary<ulong, IntPtr> remap)
    {
        ContextData data = ContextData.Of(wish->mContext);
        RenreVo.Wish wrapper = RenreVo.Wish.Wrap(wish);
        string name = WishRecord.Name(other);
        data.BroadcastWish(c => c.broadcast_OnRenamingWish(wrapper, name));
        CopyWishData(wish, other, remap);
        wish->mModificationStamp = data.NewModificationStamp();
        data.ChangedCursors();
        foreach (ContextData.WishChange change in Enum.GetValues(typeof(ContextData.WishChange)))
        {
            data.ChangedWish(wish, change);
        }
    }

    // ------------------------------------------------------------------ the merge


    /// <summary>What the merge does with one record, from where its identifier stands on each side.</summary>
    internal enum SyncStep
    {
        Nothing,
        /// <summary>The handheld added it: add it.</summary>
        Add,
        /// <summary>Both sides added a record under the identifier: add the handheld's under a new one.</summary>
        AddAsNew,
        /// <summary>Only the handheld changed it: take the handheld's data.</summary>
        Copy,
        /// <summary>Both sides changed it: keep the desktop's and record the handheld's as an annotation.</summary>
        Annotate,
        /// <summary>The handheld deleted it and the desktop did not change it: delete it.</summary>
        Delete
    }

    /// <summary>
    /// The records of one kind on the three sides (the desktop, the handheld, the copy of the last
    /// sync), each side's kept records by identifier, and the identifiers to merge: the handheld's
    /// in its order, then those only the desktop has.
    /// </summary>
    private sealed class Sides
    {
        private readonly Dictionary<ulong, IntPtr> mDesktop, mHandheld, mSynced;
        private readonly Func<IntPtr, uint> mStamp;
        internal readonly List<ulong> mIDs = new List<ulong>();

        internal Sides(List<IntPtr> desktop, List<IntPtr> handheld, List<IntPtr> synced, Func<IntPtr, ulong> id, Func<IntPtr, int> existence, Func<IntPtr, uint> stamp)
        {
            mStamp = stamp;
            mDesktop = Kept(desktop, id, existence, null);
            mHandheld = Kept(handheld, id, existence, mIDs);
            mSynced = Kept(synced, id, existence, null);
            foreach (IntPtr record in desktop)
            {
                if (mDesktop.ContainsKey(id(record)) && !mHandheld.ContainsKey(id(record)))
                {
                    mIDs.Add(id(record));
                }
            }
        }

        /// <summary>The records a document keeps, by identifier; their identifiers are added to order.</summary>
        private static Dictionary<ulong, IntPtr> Kept(List<IntPtr> records, Func<IntPtr, ulong> id, Func<IntPtr, int> existence, List<ulong> order)
        {
            Dictionary<ulong, IntPtr> result = new Dictionary<ulong, IntPtr>();
            foreach (IntPtr record in records)
            {
                if (DocumentFile.IsKept(existence(record)))
                {
                    result[id(record)] = record;
                    if (order != null)
                    {
                        order.Add(id(record));
                    }
                }
            }
            return result;
        }

        /// <summary>The step for the identifier, with the desktop's and the handheld's record (zero where a side lacks it).</summary>
        internal SyncStep Step(ulong id, out IntPtr desktop, out IntPtr handheld)
        {
            IntPtr synced;
            bool inD = mDesktop.TryGetValue(id, out desktop), inH = mHandheld.TryGetValue(id, out handheld), inB = mSynced.TryGetValue(id, out synced);
            return SyncRule(inD, inD ? mStamp(desktop) : 0, inH, inH ? mStamp(handheld) : 0, inB, inB ? mStamp(synced) : 0);
        }
    }

    /// <summary>
    /// The merge rule for one identifier: desktop, handheld and synced say whether each side and the
    /// copy of the last sync hold it, with the stamps each has.
    /// </summary>
    private static SyncStep SyncRule(bool desktop, uint desktopStamp, bool handheld, uint handheldStamp, bool synced, uint syncedStamp)
    {
        bool desktopChanged = desktop && (!synced || desktopStamp != syncedStamp);
        bool handheldChanged = handheld && (!synced || handheldStamp != syncedStamp);
        if (handheld && !synced)
        {
            return desktop ? SyncStep.AddAsNew : SyncStep.Add;
        }
        if (handheld && desktop && handheldChanged)
        {
            return desktopChanged ? SyncStep.Annotate : SyncStep.Copy;
        }
        if (!handheld && synced && desktop && !desktopChanged)
        {
            return SyncStep.Delete;
        }
        return SyncStep.Nothing;
    }

    /// <summary>
    /// Merges the handheld's copy into the desktop document, against the copy both held after their
    /// last sync; the conflicts are recorded as annotations from the context remoteID, which the
    /// user knows as description.
    /// </summary>
    internal static void desktop_context_synchronize(Context* desktop, Context* handheld, Context* synced, ulong remoteID, string description)
    {
        ContextData d = ContextData.Of(desktop);
        ContextData h = ContextData.Of(handheld);
        ContextData b = ContextData.Of(synced);
        d.mRemoteDescriptions[remoteID] = description;
        // The records the merge adds, by the handheld's identifier, for the references to them.
        Dictionary<ulong, IntPtr> places = SyncPlaces(d, h, b, remoteID);
        bool addedWishes;
        Dictionary<ulong, IntPtr> wishes = SyncWishes(d, h, b, remoteID, places, out addedWishes);
        SyncAppointments(d, h, b, remoteID, wishes);
        d.ChangedCursors();
        if (addedWishes)
        {
            d.BroadcastWish(c => c.broadcast_OnImportedWishes());
        }
    }

    private static Dictionary<ulong, IntPtr> SyncPlaces(ContextData d, ContextData h, ContextData b, ulong remoteID)
    {
        Sides sides = new Sides(d.mPlaces, h.mPlaces, b.mPlaces, p => ((PlaceRecord*)p)->mID, p => ((PlaceRecord*)p)->mExistence, p => ((PlaceRecord*)p)->mModificationStamp);
        Dictionary<ulong, IntPtr> remap = new Dictionary<ulong, IntPtr>();
        // The places are made first and given their data after, as they may include each other:
        // each target with its source and whether it is new.
        List<Tuple<IntPtr, IntPtr, bool>> copies = new List<Tuple<IntPtr, IntPtr, bool>>();
        foreach (ulong id in sides.mIDs)
        {
            IntPtr dp, hp;
            switch (sides.Step(id, out dp, out hp))
            {
                case SyncStep.Add:
                case SyncStep.AddAsNew:
                    PlaceRecord* added = PlaceRecord.New(d.mContext, dp != IntPtr.Zero ? d.NewID() : id, "");
                    d.UsedID(added->mID);
                    d.mPlaces.Add((IntPtr)added);
                    remap[id] = (IntPtr)added;
                    copies.Add(Tuple.Create((IntPtr)added, hp, true));
                    break;
                case SyncStep.Copy:
                    copies.Add(Tuple.Create(dp, hp, false));
                    break;
                case SyncStep.Annotate:
                    PlaceRecord* annotation = PlaceRecord.New(d.mContext, id, "");
                    annotation->mExistence = (int)RenreVo.RecordExistence.IsAnnotation;
                    d.AddAnnotation(dp, (IntPtr)annotation, remoteID);
                    copies.Add(Tuple.Create((IntPtr)annotation, hp, true));
                    break;
                case SyncStep.Delete:
                    d.RemovePlace((PlaceRecord*)dp, null);
                    break;
            }
        }
        foreach (Tuple<IntPtr, IntPtr, bool> copy in copies)
        {
            PlaceRecord* target = (PlaceRecord*)copy.Item1;
            if (!copy.Item3)
            {
                CopyPlaceFrom(target, (PlaceRecord*)copy.Item2, remap);
                continue;
            }
            CopyPlaceData(target, (PlaceRecord*)copy.Item2, remap);
            if (target->mExistence != (int)RenreVo.RecordExistence.IsAnnotation)
            {
                d.AddPlace(target);
            }
        }
        return remap;
    }

    /// <summary>Merges the wishes, telling whether the handheld added some; returns the wishes added, by the handheld's identifier.</summary>
    private static Dictionary<ulong, IntPtr> SyncWishes(ContextData d, ContextData h, ContextData b, ulong remoteID, Dictionary<ulong, IntPtr> places, out bool added)
    {
        Sides sides = new Sides(d.mWishes, h.mWishes, b.mWishes, p => ((WishRecord*)p)->mID, p => ((WishRecord*)p)->mExistence, p => ((WishRecord*)p)->mModificationStamp);
        Dictionary<ulong, IntPtr> remap = new Dictionary<ulong, IntPtr>();
        added = false;
        foreach (ulong id in sides.mIDs)
        {
            IntPtr dp, hp;
            WishRecord* hr;
            switch (sides.Step(id, out dp, out hp))
            {
                case SyncStep.Add:
                case SyncStep.AddAsNew:
                    // The wish goes at the end of its parent's section, as deep below it as on
                    // the handheld, or at the end of the outline. The handheld's wishes come in
                    // outline order, so a parent is placed before.
                    hr = (WishRecord*)hp;
                    WishRecord* parent = h.Parent(hr);
                    WishRecord* desktopParent = parent == null ? null : SameWish(d, parent->mID, remap);
                    int level = hr->Wish.mLevel, index = d.mWishes.Count;
                    if (desktopParent != null)
                    {
                        level = desktopParent->Wish.mLevel + hr->Wish.mLevel - parent->Wish.mLevel;
                        index = d.SectionEnd(d.IndexOf(desktopParent));
                    }
                    WishRecord* wish = WishRecord.New(d.mContext, "", level);
                    if (dp == IntPtr.Zero)
                    {
                        wish->mID = id;
                        d.UsedID(id);
                    }
                    CopyWishData(wish, hr, places);
                    wish->mExistence = (int)RenreVo.RecordExistence.DoesNotExist;
                    wish->mModificationStamp = d.NewModificationStamp();
                    d.InsertWishes(index, new List<IntPtr> { (IntPtr)wish });
                    d.SetSectionExistence(wish, (RenreVo.RecordExistence)hr->mExistence);
                    remap[id] = (IntPtr)wish;
                    added = true;
                    break;
                case SyncStep.Copy:
                    hr = (WishRecord*)hp;
                    CopyWishFrom((WishRecord*)dp, hr, places);
                    if (((WishRecord*)dp)->mExistence != hr->mExistence)
                    {
                        d.SetSectionExistence((WishRecord*)dp, (RenreVo.RecordExistence)hr->mExistence);
                    }
                    break;
                case SyncStep.Annotate:
                    WishRecord* annotation = WishRecord.New(d.mContext, "", ((WishRecord*)dp)->Wish.mLevel);
                    annotation->mID = id;
                    CopyWishData(annotation, (WishRecord*)hp, places);
                    annotation->mExistence = (int)RenreVo.RecordExistence.IsAnnotation;
                    d.AddAnnotation(dp, (IntPtr)annotation, remoteID);
                    break;
                case SyncStep.Delete:
                    // A section deleted with its parent is deleted already.
                    if (DocumentFile.IsKept(((WishRecord*)dp)->mExistence))
                    {
                        d.SetSectionExistence((WishRecord*)dp, RenreVo.RecordExistence.Deleted);
                    }
                    break;
            }
        }
        return remap;
    }

    /// <summary>The desktop's wish for the handheld's identifier id: the one remap gives, else the kept one with that identifier.</summary>
    private static WishRecord* SameWish(ContextData d, ulong id, Dictionary<ulong, IntPtr> remap)
    {
        IntPtr mapped;
        if (remap.TryGetValue(id, out mapped))
        {
            return (WishRecord*)mapped;
        }
        foreach (IntPtr p in d.mWishes)
        {
            if (((WishRecord*)p)->mID == id && DocumentFile.IsKept(((WishRecord*)p)->mExistence))
            {
                return (WishRecord*)p;
            }
        }
        return null;
    }

    private static void SyncAppointments(ContextData d, ContextData h, ContextData b, ulong remoteID, Dictionary<ulong, IntPtr> wishes)
    {
        Sides sides = new Sides(d.mAppointments, h.mAppointments, b.mAppointments, p => ((AppointmentRecord*)p)->mID, p => ((AppointmentRecord*)p)->mExistence, p => ((AppointmentRecord*)p)->mModificationStamp);
        foreach (ulong id in sides.mIDs)
        {
            IntPtr dp, hp;
            AppointmentState state;
            switch (sides.Step(id, out dp, out hp))
            {
                case SyncStep.Add:
                case SyncStep.AddAsNew:
                    // An event goes with the desktop's wish for the handheld's; one whose wish the
                    // desktop lacks is left out.
                    AppointmentRecord* hr = (AppointmentRecord*)hp;
                    WishRecord* wish = hr->mWish == null ? null : SameWish(d, hr->mWish->mID, wishes);
                    if (wish == null)
                    {
                        break;
                    }
                    AppointmentRecord* appointment = AppointmentRecord.New(d.mContext, wish, new DateTime(hr->mStartTime), hr->mIsSpecificTime != 0);
                    if (dp == IntPtr.Zero)
                    {
                        appointment->mID = id;
                        d.UsedID(id);
                    }
                    d.mAppointments.Add((IntPtr)appointment);
                    state = AppointmentState.Of(hr);
                    state.mExistence = (int)RenreVo.RecordExistence.Exists;
                    state.SetState(appointment);
                    break;
                case SyncStep.Copy:
                    appointment_copy_from((AppointmentRecord*)dp, (AppointmentRecord*)hp);
                    break;
                case SyncStep.Annotate:
                    AppointmentRecord* annotation = AppointmentRecord.New(d.mContext, ((AppointmentRecord*)dp)->mWish, DateTime.MinValue, false);
                    annotation->mID = id;
                    state = AppointmentState.Of((AppointmentRecord*)hp);
                    state.mExistence = (int)RenreVo.RecordExistence.IsAnnotation;
                    state.SetState(annotation);
                    d.AddAnnotation(dp, (IntPtr)annotation, remoteID);
                    break;
                case SyncStep.Delete:
                    state = AppointmentState.Of((AppointmentRecord*)dp);
                    state.mExistence = (int)RenreVo.RecordExistence.Deleted;
                    state.SetState((AppointmentRecord*)dp);
                    break;
            }
        }
    }
}
