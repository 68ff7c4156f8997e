/*
 * Wraps a pointer to a native context and exposes its preferences, selection, text-field
 * selection, identifier and action queue to managed code. Most members read a native field or call
 * a native function on each access, so they always show current native state. Wrap calls the
 * constructor, which builds one ActionQueue over the queue inside the native context and then
 * creates five monitor repeaters on the native heap, each given this wrapper. Each internal
 * broadcast_ method copies one event's delegate and invokes it, so code in the assembly can notify
 * managed subscribers, who attach through synchronized add and remove accessors. Release
 * suppresses garbage-collector finalization and runs Finalize at once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RenreVo
{
    /// <summary>
    /// A state used to store a searching/filtering/selecting application context
    /// </summary>
    public partial class Context
    {
        /// <summary>
        /// The maximum number of application wish levels that is defined
        /// </summary>
        public const Int32 kMaximumWishLevel = 8;

        /// <summary>
        /// Two wrappers are equal when they are the same object, which includes both being null, or
        /// when both are non-null and hold the same native context pointer. Casting to Object
        /// forces a reference comparison, so these operators never call themselves recursively.
        /// Example: calling Wrap twice on one pointer yields two distinct objects that still
        /// compare equal here.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static unsafe Boolean operator == (Context lhs, Context rhs)
        {
            // The first test covers both sides being null. The next two keep a null side from
            // reaching the pointer comparison, so that case yields false instead of a
            // NullReferenceException.
            return ((Object)lhs == (Object)rhs) ||
                    (!((Object)lhs == (Object)null) &&
                    !((Object)rhs == (Object)null) &&
                    (lhs.mContext == rhs.mContext));
        }

        /// <summary>
        /// Exact negation of operator ==, written out in full: false for the same reference or for
        /// two nulls, true when exactly one side is null, and otherwise true only when the native
        /// pointers differ.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public static unsafe Boolean operator != (Context lhs, Context rhs)
        {
            // Example: a null wrapper compared with a wrapper of any pointer gives true through
            // the second clause, without dereferencing either side.
            return ((Object)lhs != (Object)rhs) &&
                    ((Object)lhs == (Object)null ||
                    (Object)rhs == (Object)null ||
                    (lhs.mContext != rhs.mContext));
        }

        /// <summary>
        /// Each call goes to native code, and the result is returned as is; the wrapper stores
        /// nothing between calls.
        /// </summary>
        public UInt64 GetRandomNumber()
        {
            unsafe
            {
                // The context pointer is passed as a LifeBalancePrefs pointer, the type this
                // native function takes.
                return LifeBalancePrefs.getRandomNumber((LifeBalancePrefs*)mContext);
            }
        }

        /// <summary>
        /// Read-only from managed code. Each get reads mRebalanceWeight directly from the native
        /// context, so it always reports the value stored there at that moment.
        /// </summary>
        public Double RebalanceWeight
        {
            get
            {
                unsafe
                {
                    return mContext->mRebalanceWeight;
                }
            }
            set
            {
                unsafe
                {
                    mContext->mRebalanceWeight = value;
                }
            }
        }

        /// <summary>
        /// Asks native code on every get and keeps no copy, so a change made on the native side
        /// shows up at the next read.
        /// </summary>
        public Boolean MajorFeaturesAreEnabled
        {
            // Marshals the getter's Boolean result as a single byte.
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return LifeBalancePrefs.majorFeaturesAreEnabled(mContext);
                }
            }
        }

        /// <summary>
        /// Clears the selection held in the native context. This method raises no managed event
        /// itself; subscribers hear of a deselection only when one of the broadcast_OnDeselected
        /// methods is called.
        /// </summary>
        public void Deselect()
        {
            unsafe
            {
                LifeBalancePrefs.deselect(mContext);
            }
        }

        /// <summary>
        /// Queries native state on every call and returns the answer unchanged; nothing about
        /// places is cached in the wrapper.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public Boolean HasPlaceAnnotations()
        {
            unsafe
            {
                return LifeBalancePrefs.hasPlaceAnnotations(mContext);
            }
        }

        /// <summary>
        /// Specifies some information that can be used to interpret/decode this Context at a 
        /// later instant and/or from a different CPU
        /// </summary>
        public UInt64 ContextID
        {
            // Reads mContextID from native memory on every access, so a read after
            // GenerateNewContextID returns whatever that call stored.
            get
            {
                unsafe
                {
                    // The cast converts the native field to the public UInt64 type.
                    return (UInt64)mContext->mContextID;
                }
            }
        }

        /// <summary>
        /// Translates the native selected-field value into the managed FieldType. Only the
        /// description and notes fields have managed counterparts. Any other native value maps to
        /// NotSpecified, so a native field type without a case here is reported as NotSpecified.
        /// </summary>
        public Context.FieldType SelectedField
        {
            get
            {
                unsafe
                {
                    switch (mContext->mSelectedField)
                    {
                        case LifeBalancePrefs.FieldType.kDescriptionField: { return Context.FieldType.Description; }
                        case LifeBalancePrefs.FieldType.kNotesField: { return Context.FieldType.Notes; }
                        // Catches every unmatched value, so the getter never throws on unexpected
                        // native data.
                        default: { return Context.FieldType.NotSpecified; }
                    }
                }
            }
        }

        /// <summary>
        /// Start of the text selection in the selected field, returned exactly as stored natively
        /// with no range check. Each of the three selection getters reads the native context
        /// separately, so values read at different moments can belong to different selections.
        /// </summary>
        public Int32 SelectedFieldStart
        {
            get
            {
                unsafe
                {
                    return mContext->mSelectedFieldStart;
                }
            }
        }
        /// <summary>
        /// Length of the text selection, paired with SelectedFieldStart and not clamped. Callers
        /// should check start plus length against the field's text before taking a substring.
        /// Example: start 5 and length 3 cover characters 5, 6 and 7.
        /// </summary>
        public Int32 SelectedFieldLength
        {
            get
            {
                unsafe
                {
                    return mContext->mSelectedFieldLength;
                }
            }
        }

        /// <summary>
        /// Returns the one ActionQueue built in the constructor, so all callers share a single
        /// managed object over the queue embedded in the native context.
        /// </summary>
        public ActionQueue ActionQueue
        {
            get
            {
                return mActionQueue;
            }
        }
        /// <summary>
        /// Forwards name and action unchanged to the shared ActionQueue and adds no checks of its
        /// own, so null or empty arguments are handled however ActionQueue.Perform handles them.
        /// </summary>
        public void Perform(string name, Action action)
        {
            mActionQueue.Perform(name, action);
        }

        /// <summary>
        /// (Re)generate an identifier for this Context
        /// </summary>
        public void GenerateNewContextID()
        {
            // The new value is stored natively, and the ContextID getter reads mContextID on each
            // access, so no further step is needed here to expose it.
            unsafe
            {
                LifeBalancePrefs.generateNewContextID(mContext);
            }
        }

        /// <summary>
        /// Reachable only from this class and from derived types in this assembly, so other
        /// internal code obtains instances through Wrap. The pointer is stored without a null
        /// check, and every property and the ActionQueue dereference it, so the native context must
        /// stay alive for as long as the wrapper is used.
        /// </summary>
        private protected unsafe Context(global::Context* context)
        {
            mContext = context;
            // Must follow the assignment of mContext, because it takes the address of the queue
            // inside the native context. That makes the ActionQueue valid only while the native
            // context lives.
            mActionQueue = new ActionQueue(&mContext->mActionQueue);
            // Every repeater field starts null and keeps that value if its block below cannot
            // allocate. Every event field starts null until someone subscribes, and a null event
            // field makes the broadcast and raise methods skip invocation.
            mAppointmentMonitorRepeater = null;
            mContextMonitorRepeater = null;
            mPlaceMonitorRepeater = null;
            mWishMonitorRepeater = null;
            mActionQueueMonitorRepeater = null;
            mOnCreatedAppointment = null;
            mOnDeletingAppointment = null;
            mOnDeletedAppointment = null;
            mOnAppointmentDurationChanged = null;
            mOnAppointmentStartTimeChanged = null;
            mOnAppointmentScheduleChanging = null;
            mOnAppointmentScheduleChanged = null;
            mOnAppointmentNotesChanged = null;
            mOnSelectedWish = null;
            mOnDeselectedWish = null;
            mOnSelectedPlace = null;
            mOnDeselectedPlace = null;
            mOnSelectedAppointment = null;
            mOnDeselectedAppointment = null;
            mOnCreatedPlace = null;
            mOnRenamingPlace = null;
            mOnRenamedPlace = null;
            mOnDeletingPlace = null;
            mOnDeletedPlace = null;
            mOnChangedIncludedPlaces = null;
            mOnChangedPlaceNotes = null;
            mOnChangedPlaceHours = null;
            mOnRenamingWish = null;
            mOnChangedWishName = null;
            mOnPurgedWishes = null;
            mOnChangedWishCredits = null;
            mOnChangedDesiredCredits = null;
            mOnChangedWishDone = null;
            mOnChangedWishLastDone = null;
            mOnChangedWishPlace = null;
            mOnChangedWishImportance = null;
            mOnChangedWishNotes = null;
            mOnChangedWishEffort = null;
            mOnChangedWishHue = null;
            mOnChangedWishGraphicAlias = null;
            mOnChangedWishSchedule = null;
            mOnChangedWishPeriod = null;
            mOnChangedWishLeadTime = null;
            mOnChangedWishIsStaged = null;
            mOnImportedWishes = null;
            mOnMovedWishSection = null;
            mOnChangingWishSectionExistence = null;
            mOnChangedWishSectionExistence = null;
            mOnChangedActionQueueSerialNumber = null;
            // Shared by the five allocation blocks. It is reset to false before each attempt and
            // becomes true once that block's outcome is stored in its field, which tells the
            // finally clause whether the raw memory still needs freeing.
            bool flag = default(Boolean);

            unsafe
            {
                // Raw memory comes from NativeHeap.New first, and then CtorRaw builds the repeater
                // in that memory, passing this wrapper. Keeping allocation and construction apart
                // lets the finally clause free the memory if construction throws.
                global::Context.AppointmentMonitorRepeater* appointmentMonitorRepeaterRaw = (global::Context.AppointmentMonitorRepeater*)NativeHeap.New(36u);
                flag = false;
                try
                {
                    // A null allocation is not treated as an error. The field stays null,
                    // construction continues, and this repeater is simply absent.
                    if (appointmentMonitorRepeaterRaw != null)
                    {
                        // If CtorRaw throws, flag is still false, the finally below deletes the
                        // raw block, and the exception leaves the constructor, so the later blocks
                        // never run.
                        global::Context.AppointmentMonitorRepeater* repeater = global::Context.AppointmentMonitorRepeater.CtorRaw(appointmentMonitorRepeaterRaw, this);
                        // Set only after CtorRaw has returned, marking the block as owned by the
                        // field from this point on.
                        flag = true;
                        mAppointmentMonitorRepeater = repeater;
                    }
                    else
                    {
                        // Nothing was allocated, so there is nothing to free. Setting flag only
                        // makes the finally clause skip the delete.
                        flag = true;
                        mAppointmentMonitorRepeater = null;
                    }
                }
                finally
                {
                    // True only when CtorRaw threw. The block was never stored in a field, so it
                    // is released here instead of leaking.
                    if (!flag)
                    {
                        NativeHeap.Delete(appointmentMonitorRepeaterRaw);
                    }
                }
            }

            // Same allocate, construct and guard sequence as the block above, this time for the
            // context monitor repeater.
            unsafe
            {
                // Allocation and construction are kept apart here too, so the raw block can be
                // freed on its own if construction throws.
                global::Context.ContextMonitorRepeater* contextMonitorRepeaterRaw = (global::Context.ContextMonitorRepeater*)NativeHeap.New(36u);
                flag = false;
                try
                {
                    if (contextMonitorRepeaterRaw != null)
                    {
                        global::Context.ContextMonitorRepeater* repeater = global::Context.ContextMonitorRepeater.CtorRaw(contextMonitorRepeaterRaw, this);
                        flag = true;
                        mContextMonitorRepeater = repeater;
                    }
                    else
                    {
                        flag = true;
                        mContextMonitorRepeater = null;
                    }
                }
                finally
                {
                    if (!flag)
                    {
                        NativeHeap.Delete(contextMonitorRepeaterRaw);
                    }
                }
            }

            // Place monitor repeater, built in the same way as the two before it.
            unsafe
            {
                global::Context.PlaceMonitorRepeater* placeMonitorRepeaterRaw = (global::Context.PlaceMonitorRepeater*)NativeHeap.New(36u);
                // Resetting flag before each block matters: a true left over from the previous
                // block would otherwise make this finally clause skip a needed delete.
                flag = false;
                try
                {
                    if (placeMonitorRepeaterRaw != null)
                    {
                        global::Context.PlaceMonitorRepeater* repeater = global::Context.PlaceMonitorRepeater.CtorRaw(placeMonitorRepeaterRaw, this);
                        flag = true;
                        mPlaceMonitorRepeater = repeater;
                    }
                    else
                    {
                        flag = true;
                        mPlaceMonitorRepeater = null;
                    }
                }
                finally
                {
                    if (!flag)
                    {
                        NativeHeap.Delete(placeMonitorRepeaterRaw);
                    }
                }
            }

            // Wish monitor repeater. Like the others, it receives this wrapper when it is
            // constructed.
            unsafe
            {
                global::Context.WishMonitorRepeater* wishMonitorRepeaterRaw = (global::Context.WishMonitorRepeater*)NativeHeap.New(36u);
                flag = false;
                try
                {
                    if (wishMonitorRepeaterRaw != null)
                    {
                        global::Context.WishMonitorRepeater* repeater = global::Context.WishMonitorRepeater.CtorRaw(wishMonitorRepeaterRaw, this);
                        flag = true;
                        mWishMonitorRepeater = repeater;
                    }
                    else
                    {
                        flag = true;
                        mWishMonitorRepeater = null;
                    }
                }
                finally
                {
                    if (!flag)
                    {
                        NativeHeap.Delete(wishMonitorRepeaterRaw);
                    }
                }
            }

            // Action queue monitor repeater, built last, after the ActionQueue wrapper it sits
            // beside already exists.
            unsafe
            {
                global::Context.ActionQueueMonitorRepeater* actionQueueMonitorRepeaterRaw = (global::Context.ActionQueueMonitorRepeater*)NativeHeap.New(36u);
                flag = false;
                try
                {
                    if (actionQueueMonitorRepeaterRaw != null)
                    {
                        global::Context.ActionQueueMonitorRepeater* repeater = global::Context.ActionQueueMonitorRepeater.CtorRaw(actionQueueMonitorRepeaterRaw, this);
                        flag = true;
                        mActionQueueMonitorRepeater = repeater;
                    }
                    else
                    {
                        flag = true;
                        mActionQueueMonitorRepeater = null;
                    }
                }
                finally
                {
                    if (!flag)
                    {
                        NativeHeap.Delete(actionQueueMonitorRepeaterRaw);
                    }
                }
            }
        }

        /// <summary>
        /// This internal factory must be visible so that other internal factories can consume this class
        /// </summary>
        internal static unsafe Context Wrap(global::Context* context)
        {
            // Every call builds a new wrapper and a new set of native repeaters, even for a
            // pointer that is already wrapped. Compare wrappers with == rather than by reference.
            return new Context(context);
        }
        internal unsafe global::Context* Unwrap()
        {
            // Returns the same raw pointer Wrap received. The wrapper keeps using it after this
            // call, so the caller must not free it while the wrapper is in use.
            return mContext;
        }

        /// <summary>
        /// Invokes every OnCreatedAppointment subscriber with appt, in the order they subscribed.
        /// If one handler throws, the later ones do not run and the exception passes to the caller.
        /// With no subscribers nothing happens.
        /// </summary>
        internal void broadcast_OnCreatedAppointment(Appointment appt)
        {
            // The delegate field is copied to a local before the null test. A handler removed on
            // another thread between the test and the call therefore cannot turn the call into a
            // null invocation, though handlers removed after the copy still run this time.
            CreatedAppointmentHandler handlers = mOnCreatedAppointment;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Forwards appt unchanged to OnDeletingAppointment subscribers; no argument check is made,
        /// so a null appt is passed through.
        /// </summary>
        internal void broadcast_OnDeletingAppointment(Appointment appt)
        {
            DeletingAppointmentHandler handlers = mOnDeletingAppointment;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Same copy-then-invoke pattern, for OnDeletedAppointment subscribers.
        /// </summary>
        internal void broadcast_OnDeletedAppointment(Appointment appt)
        {
            DeletedAppointmentHandler handlers = mOnDeletedAppointment;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Only the appointment is passed, not the old or new duration.
        /// </summary>
        internal void broadcast_OnAppointmentDurationChanged(Appointment appt)
        {
            AppointmentDurationChangedHandler handlers = mOnAppointmentDurationChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Only the appointment reaches OnAppointmentStartTimeChanged handlers; the previous start
        /// time is not supplied.
        /// </summary>
        internal void broadcast_OnAppointmentStartTimeChanged(Appointment appt)
        {
            AppointmentStartTimeChangedHandler handlers = mOnAppointmentStartTimeChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Fires OnAppointmentScheduleChanging. Its partner broadcast_OnAppointmentScheduleChanged
        /// raises a separate event, and the order of the two is set by whoever calls them.
        /// </summary>
        internal void broadcast_OnAppointmentScheduleChanging(Appointment appt)
        {
            AppointmentScheduleChangingHandler handlers = mOnAppointmentScheduleChanging;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Counterpart to the Changing broadcast, invoking the OnAppointmentScheduleChanged list.
        /// </summary>
        internal void broadcast_OnAppointmentScheduleChanged(Appointment appt)
        {
            AppointmentScheduleChangedHandler handlers = mOnAppointmentScheduleChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Passes the appointment whose notes changed, without the notes text.
        /// </summary>
        internal void broadcast_OnAppointmentNotesChanged(Appointment appt)
        {
            AppointmentNotesChangedHandler handlers = mOnAppointmentNotesChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }
        /// <summary>
        /// Hands the wish to OnSelectedWish subscribers; selection state itself is not read or
        /// changed here.
        /// </summary>
        internal void broadcast_OnSelectedWish(Wish wish)
        {
            SelectedWishHandler handlers = mOnSelectedWish;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Hands the wish to OnDeselectedWish subscribers.
        /// </summary>
        internal void broadcast_OnDeselectedWish(Wish wish)
        {
            DeselectedWishHandler handlers = mOnDeselectedWish;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the place to OnSelectedPlace subscribers.
        /// </summary>
        internal void broadcast_OnSelectedPlace(Place place)
        {
            SelectedPlaceHandler handlers = mOnSelectedPlace;
            if (handlers != null)
            {
                handlers(place);
            }
        }
        /// <summary>
        /// Passes the place to OnDeselectedPlace subscribers.
        /// </summary>
        internal void broadcast_OnDeselectedPlace(Place place)
        {
            DeselectedPlaceHandler handlers = mOnDeselectedPlace;
            if (handlers != null)
            {
                handlers(place);
            }
        }
        /// <summary>
        /// Passes the appointment, a time and the isReplica flag, in that order, to
        /// OnSelectedAppointment subscribers. The attribute marshals isReplica as a one-byte
        /// Boolean.
        /// </summary>
        internal void broadcast_OnSelectedAppointment(Appointment appt, DateTime apptTime, [MarshalAsAttribute(UnmanagedType.U1)] Boolean isReplica)
        {
            SelectedAppointmentHandler handlers = mOnSelectedAppointment;
            if (handlers != null)
            {
                handlers(appt, apptTime, isReplica);
            }
        }
        /// <summary>
        /// Unlike the selection broadcast, this passes only the appointment and time, with no
        /// replica flag.
        /// </summary>
        internal void broadcast_OnDeselectedAppointment(Appointment appt, DateTime apptTime)
        {
            DeselectedAppointmentHandler handlers = mOnDeselectedAppointment;
            if (handlers != null)
            {
                handlers(appt, apptTime);
            }
        }
        /// <summary>
        /// Passes the new place to OnCreatedPlace subscribers.
        /// </summary>
        internal void broadcast_OnCreatedPlace(Place newPlace)
        {
            CreatedPlaceHandler handlers = mOnCreatedPlace;
            if (handlers != null)
            {
                handlers(newPlace);
            }
        }
        /// <summary>
        /// Passes the place and the proposed newName. Nothing here checks newName for null or
        /// empty.
        /// </summary>
        internal void broadcast_OnRenamingPlace(Place place, string newName)
        {
            RenamingPlaceHandler handlers = mOnRenamingPlace;
            if (handlers != null)
            {
                handlers(place, newName);
            }
        }
        /// <summary>
        /// Only the place is passed; subscribers that need the earlier name must keep it from the
        /// Renaming event.
        /// </summary>
        internal void broadcast_OnRenamedPlace(Place place)
        {
            RenamedPlaceHandler handlers = mOnRenamedPlace;
            if (handlers != null)
            {
                handlers(place);
            }
        }
        /// <summary>
        /// Passes the place being deleted and its replacement. Either may be null, since nothing
        /// here checks them.
        /// </summary>
        internal void broadcast_OnDeletingPlace(Place oldPlace, Place replacement)
        {
            DeletingPlaceHandler handlers = mOnDeletingPlace;
            if (handlers != null)
            {
                handlers(oldPlace, replacement);
            }
        }
        /// <summary>
        /// Same two arguments as the Deleting broadcast, forwarded to OnDeletedPlace subscribers.
        /// </summary>
        internal void broadcast_OnDeletedPlace(Place oldPlace, Place replacement)
        {
            DeletedPlaceHandler handlers = mOnDeletedPlace;
            if (handlers != null)
            {
                handlers(oldPlace, replacement);
            }
        }
        /// <summary>
        /// Passes the place whose included places changed.
        /// </summary>
        internal void broadcast_OnChangedIncludedPlaces(Place place)
        {
            ChangedIncludedPlacesHandler handlers = mOnChangedIncludedPlaces;
            if (handlers != null)
            {
                handlers(place);
            }
        }
        /// <summary>
        /// Passes the place whose notes changed, without the notes text.
        /// </summary>
        internal void broadcast_OnChangedPlaceNotes(Place place)
        {
            ChangedPlaceNotesHandler handlers = mOnChangedPlaceNotes;
            if (handlers != null)
            {
                handlers(place);
            }
        }
        /// <summary>
        /// Passes the place whose hours changed.
        /// </summary>
        internal void broadcast_OnChangedPlaceHours(Place place)
        {
            ChangedPlaceHoursHandler handlers = mOnChangedPlaceHours;
            if (handlers != null)
            {
                handlers(place);
            }
        }
        /// <summary>
        /// Passes the wish and the proposed newName, unchecked.
        /// </summary>
        internal void broadcast_OnRenamingWish(Wish wish, string newName)
        {
            RenamingWishHandler handlers = mOnRenamingWish;
            if (handlers != null)
            {
                handlers(wish, newName);
            }
        }
        /// <summary>
        /// Passes only the wish, with no old or new name.
        /// </summary>
        internal void broadcast_OnChangedWishName(Wish wish)
        {
            ChangedWishNameHandler handlers = mOnChangedWishName;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Takes no arguments, so OnPurgedWishes handlers learn only that a purge happened, not
        /// which wishes were removed.
        /// </summary>
        internal void broadcast_OnPurgedWishes()
        {
            PurgedWishesHandler handlers = mOnPurgedWishes;
            if (handlers != null)
            {
                handlers();
            }
        }
        /// <summary>
        /// Passes the wish whose credits changed.
        /// </summary>
        internal void broadcast_OnChangedWishCredits(Wish wish)
        {
            ChangedWishCreditsHandler handlers = mOnChangedWishCredits;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Parameterless: no wish is named, unlike the per-wish credits broadcast above.
        /// </summary>
        internal void broadcast_OnChangedDesiredCredits()
        {
            ChangedDesiredCreditsHandler handlers = mOnChangedDesiredCredits;
            if (handlers != null)
            {
                handlers();
            }
        }
        /// <summary>
        /// Passes the wish whose done state changed.
        /// </summary>
        internal void broadcast_OnChangedWishDone(Wish wish)
        {
            ChangedWishDoneHandler handlers = mOnChangedWishDone;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose last-done value changed.
        /// </summary>
        internal void broadcast_OnChangedWishLastDone(Wish wish)
        {
            ChangedWishLastDoneHandler handlers = mOnChangedWishLastDone;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose place changed, not the old or new place.
        /// </summary>
        internal void broadcast_OnChangedWishPlace(Wish wish)
        {
            ChangedWishPlaceHandler handlers = mOnChangedWishPlace;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose importance changed.
        /// </summary>
        internal void broadcast_OnChangedWishImportance(Wish wish)
        {
            ChangedWishImportanceHandler handlers = mOnChangedWishImportance;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose notes changed.
        /// </summary>
        internal void broadcast_OnChangedWishNotes(Wish wish)
        {
            ChangedWishNotesHandler handlers = mOnChangedWishNotes;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose effort changed.
        /// </summary>
        internal void broadcast_OnChangedWishEffort(Wish wish)
        {
            ChangedWishEffortHandler handlers = mOnChangedWishEffort;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose hue changed.
        /// </summary>
        internal void broadcast_OnChangedWishHue(Wish wish)
        {
            ChangedWishHueHandler handlers = mOnChangedWishHue;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose graphic alias changed.
        /// </summary>
        internal void broadcast_OnChangedWishGraphicAlias(Wish wish)
        {
            ChangedWishGraphicAliasHandler handlers = mOnChangedWishGraphicAlias;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose schedule changed.
        /// </summary>
        internal void broadcast_OnChangedWishSchedule(Wish wish)
        {
            ChangedWishScheduleHandler handlers = mOnChangedWishSchedule;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose period changed.
        /// </summary>
        internal void broadcast_OnChangedWishPeriod(Wish wish)
        {
            ChangedWishPeriodHandler handlers = mOnChangedWishPeriod;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose lead time changed.
        /// </summary>
        internal void broadcast_OnChangedWishLeadTime(Wish wish)
        {
            ChangedWishLeadTimeHandler handlers = mOnChangedWishLeadTime;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Passes the wish whose IsStaged value changed.
        /// </summary>
        internal void broadcast_OnChangedWishIsStaged(Wish wish)
        {
            ChangedWishIsStagedHandler handlers = mOnChangedWishIsStaged;
            if (handlers != null)
            {
                handlers(wish);
            }
        }
        /// <summary>
        /// Parameterless, like the purge broadcast; handlers are not told which wishes arrived.
        /// </summary>
        internal void broadcast_OnImportedWishes()
        {
            ImportedWishesHandler handlers = mOnImportedWishes;
            if (handlers != null)
            {
                handlers();
            }
        }
        /// <summary>
        /// Passes the wish at the head of the moved section.
        /// </summary>
        internal void broadcast_OnMovedWishSection(Wish sectionHead)
        {
            MovedWishSectionHandler handlers = mOnMovedWishSection;
            if (handlers != null)
            {
                handlers(sectionHead);
            }
        }
        /// <summary>
        /// Passes the section head and then the old and new RecordExistence values. Equal old and
        /// new values are forwarded as well, since no comparison is made.
        /// </summary>
        internal void broadcast_OnChangingWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            ChangingWishSectionExistenceHandler handlers = mOnChangingWishSectionExistence;
            if (handlers != null)
            {
                handlers(sectionHead, oldExistence, newExistence);
            }
        }
        /// <summary>
        /// Same three arguments in the same order as the Changing broadcast.
        /// </summary>
        internal void broadcast_OnChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            ChangedWishSectionExistenceHandler handlers = mOnChangedWishSectionExistence;
            if (handlers != null)
            {
                handlers(sectionHead, oldExistence, newExistence);
            }
        }
        /// <summary>
        /// Parameterless; handlers must read the serial number from the action queue themselves.
        /// </summary>
        internal void broadcast_OnChangedActionQueueSerialNumber()
        {
            ChangedActionQueueSerialNumberHandler handlers = mOnChangedActionQueueSerialNumber;
            if (handlers != null)
            {
                handlers();
            }
        }

        /// <summary>
        /// Backing store for OnCreatedAppointment: a multicast delegate that is null while nobody
        /// is subscribed. Add and remove replace the whole delegate because delegates are
        /// immutable, so a copy already taken by a broadcast keeps its own list.
        /// </summary>
        private CreatedAppointmentHandler mOnCreatedAppointment;
        
        /// <summary>
        /// The Synchronized accessors lock on this wrapper instance, so concurrent subscriptions
        /// cannot lose an update. The invoke paths take no lock and instead read the field once.
        /// </summary>
        public event CreatedAppointmentHandler OnCreatedAppointment
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Combine appends value at the end. A null value leaves the list unchanged, and
                // subscribing the same handler twice makes it run twice.
                mOnCreatedAppointment = (CreatedAppointmentHandler)Delegate.Combine(mOnCreatedAppointment, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Remove takes out only the last matching occurrence. Removing a handler that was
                // never added leaves the list unchanged, and removing the last one sets the field
                // back to null.
                mOnCreatedAppointment = (CreatedAppointmentHandler)Delegate.Remove(mOnCreatedAppointment, value);
            }
        }
        /// <summary>
        /// Behaves exactly like broadcast_OnCreatedAppointment but is protected, so derived types
        /// can raise the event.
        /// </summary>
        [SpecialName]
        protected void raise_OnCreatedAppointment(Appointment appt)
        {
            CreatedAppointmentHandler handlers = mOnCreatedAppointment;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private DeletingAppointmentHandler mOnDeletingAppointment;
        
        /// <summary>
        /// Subscribers receive the appointment named in the Deleting broadcast, through the same
        /// locked add and remove as every event here.
        /// </summary>
        public event DeletingAppointmentHandler OnDeletingAppointment
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnDeletingAppointment = (DeletingAppointmentHandler)Delegate.Combine(mOnDeletingAppointment, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnDeletingAppointment = (DeletingAppointmentHandler)Delegate.Remove(mOnDeletingAppointment, value);
            }
        }
        /// <summary>
        /// Protected twin of broadcast_OnDeletingAppointment, invoking the same delegate field.
        /// </summary>
        [SpecialName]
        protected void raise_OnDeletingAppointment(Appointment appt)
        {
            DeletingAppointmentHandler handlers = mOnDeletingAppointment;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private DeletedAppointmentHandler mOnDeletedAppointment;
        
        /// <summary>
        /// Separate list from OnDeletingAppointment; subscribing to one does not subscribe to the
        /// other.
        /// </summary>
        public event DeletedAppointmentHandler OnDeletedAppointment
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnDeletedAppointment = (DeletedAppointmentHandler)Delegate.Combine(mOnDeletedAppointment, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnDeletedAppointment = (DeletedAppointmentHandler)Delegate.Remove(mOnDeletedAppointment, value);
            }
        }
        [SpecialName]
        protected void raise_OnDeletedAppointment(Appointment appt)
        {
            DeletedAppointmentHandler handlers = mOnDeletedAppointment;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private AppointmentDurationChangedHandler mOnAppointmentDurationChanged;
        
        /// <summary>
        /// Handlers receive an Appointment and nothing else.
        /// </summary>
        public event AppointmentDurationChangedHandler OnAppointmentDurationChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnAppointmentDurationChanged = (AppointmentDurationChangedHandler)Delegate.Combine(mOnAppointmentDurationChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnAppointmentDurationChanged = (AppointmentDurationChangedHandler)Delegate.Remove(mOnAppointmentDurationChanged, value);
            }
        }
        [SpecialName]
        protected void raise_OnAppointmentDurationChanged(Appointment appt)
        {
            AppointmentDurationChangedHandler handlers = mOnAppointmentDurationChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private AppointmentStartTimeChangedHandler mOnAppointmentStartTimeChanged;
        
        /// <summary>
        /// Handlers receive an Appointment; removing a handler during a broadcast does not stop it
        /// for that broadcast.
        /// </summary>
        public event AppointmentStartTimeChangedHandler OnAppointmentStartTimeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnAppointmentStartTimeChanged = (AppointmentStartTimeChangedHandler)Delegate.Combine(mOnAppointmentStartTimeChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnAppointmentStartTimeChanged = (AppointmentStartTimeChangedHandler)Delegate.Remove(mOnAppointmentStartTimeChanged, value);
            }
        }
        [SpecialName]
        protected void raise_OnAppointmentStartTimeChanged(Appointment appt)
        {
            AppointmentStartTimeChangedHandler handlers = mOnAppointmentStartTimeChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private AppointmentScheduleChangingHandler mOnAppointmentScheduleChanging;
        
        /// <summary>
        /// First of the paired schedule events; its handlers receive an Appointment.
        /// </summary>
        public event AppointmentScheduleChangingHandler OnAppointmentScheduleChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnAppointmentScheduleChanging = (AppointmentScheduleChangingHandler)Delegate.Combine(mOnAppointmentScheduleChanging, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnAppointmentScheduleChanging = (AppointmentScheduleChangingHandler)Delegate.Remove(mOnAppointmentScheduleChanging, value);
            }
        }
        /// <summary>
        /// Protected twin of broadcast_OnAppointmentScheduleChanging.
        /// </summary>
        [SpecialName]
        protected void raise_OnAppointmentScheduleChanging(Appointment appt)
        {
            AppointmentScheduleChangingHandler handlers = mOnAppointmentScheduleChanging;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private AppointmentScheduleChangedHandler mOnAppointmentScheduleChanged;
        
        /// <summary>
        /// Second of the paired schedule events, with its own delegate list.
        /// </summary>
        public event AppointmentScheduleChangedHandler OnAppointmentScheduleChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnAppointmentScheduleChanged = (AppointmentScheduleChangedHandler)Delegate.Combine(mOnAppointmentScheduleChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnAppointmentScheduleChanged = (AppointmentScheduleChangedHandler)Delegate.Remove(mOnAppointmentScheduleChanged, value);
            }
        }
        [SpecialName]
        protected void raise_OnAppointmentScheduleChanged(Appointment appt)
        {
            AppointmentScheduleChangedHandler handlers = mOnAppointmentScheduleChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private AppointmentNotesChangedHandler mOnAppointmentNotesChanged;
        
        /// <summary>
        /// Handlers receive the Appointment whose notes changed.
        /// </summary>
        public event AppointmentNotesChangedHandler OnAppointmentNotesChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnAppointmentNotesChanged = (AppointmentNotesChangedHandler)Delegate.Combine(mOnAppointmentNotesChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnAppointmentNotesChanged = (AppointmentNotesChangedHandler)Delegate.Remove(mOnAppointmentNotesChanged, value);
            }
        }
        [SpecialName]
        protected void raise_OnAppointmentNotesChanged(Appointment appt)
        {
            AppointmentNotesChangedHandler handlers = mOnAppointmentNotesChanged;
            if (handlers != null)
            {
                handlers(appt);
            }
        }

        private SelectedWishHandler mOnSelectedWish;
        
        /// <summary>
        /// Handlers receive a Wish. The list is null until the first add.
        /// </summary>
        public event SelectedWishHandler OnSelectedWish
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnSelectedWish = (SelectedWishHandler)Delegate.Combine(mOnSelectedWish, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnSelectedWish = (SelectedWishHandler)Delegate.Remove(mOnSelectedWish, value);
            }
        }
        [SpecialName]
        protected void raise_OnSelectedWish(Wish wish)
        {
            SelectedWishHandler handlers = mOnSelectedWish;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private DeselectedWishHandler mOnDeselectedWish;
        
        /// <summary>
        /// Handlers receive a Wish, and the same handler added twice runs twice.
        /// </summary>
        public event DeselectedWishHandler OnDeselectedWish
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnDeselectedWish = (DeselectedWishHandler)Delegate.Combine(mOnDeselectedWish, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnDeselectedWish = (DeselectedWishHandler)Delegate.Remove(mOnDeselectedWish, value);
            }
        }
        [SpecialName]
        protected void raise_OnDeselectedWish(Wish wish)
        {
            DeselectedWishHandler handlers = mOnDeselectedWish;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private SelectedPlaceHandler mOnSelectedPlace;
        
        /// <summary>
        /// Handlers receive a Place.
        /// </summary>
        public event SelectedPlaceHandler OnSelectedPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnSelectedPlace = (SelectedPlaceHandler)Delegate.Combine(mOnSelectedPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnSelectedPlace = (SelectedPlaceHandler)Delegate.Remove(mOnSelectedPlace, value);
            }
        }
        [SpecialName]
        protected void raise_OnSelectedPlace(Place place)
        {
            SelectedPlaceHandler handlers = mOnSelectedPlace;
            if (handlers != null)
            {
                handlers(place);
            }
        }

        private DeselectedPlaceHandler mOnDeselectedPlace;
        
        /// <summary>
        /// Handlers receive a Place; an exception in one handler stops those after it.
        /// </summary>
        public event DeselectedPlaceHandler OnDeselectedPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnDeselectedPlace = (DeselectedPlaceHandler)Delegate.Combine(mOnDeselectedPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnDeselectedPlace = (DeselectedPlaceHandler)Delegate.Remove(mOnDeselectedPlace, value);
            }
        }
        [SpecialName]
        protected void raise_OnDeselectedPlace(Place place)
        {
            DeselectedPlaceHandler handlers = mOnDeselectedPlace;
            if (handlers != null)
            {
                handlers(place);
            }
        }

        private SelectedAppointmentHandler mOnSelectedAppointment;
        
        /// <summary>
        /// Handlers take three arguments: appointment, time and replica flag.
        /// </summary>
        public event SelectedAppointmentHandler OnSelectedAppointment
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnSelectedAppointment = (SelectedAppointmentHandler)Delegate.Combine(mOnSelectedAppointment, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnSelectedAppointment = (SelectedAppointmentHandler)Delegate.Remove(mOnSelectedAppointment, value);
            }
        }
        /// <summary>
        /// Protected twin of broadcast_OnSelectedAppointment, with the same one-byte marshaling of
        /// isReplica.
        /// </summary>
        [SpecialName]
        protected void raise_OnSelectedAppointment(Appointment appt, DateTime apptTime, [MarshalAsAttribute(UnmanagedType.U1)] Boolean isReplica)
        {
            SelectedAppointmentHandler handlers = mOnSelectedAppointment;
            if (handlers != null)
            {
                handlers(appt, apptTime, isReplica);
            }
        }

        private DeselectedAppointmentHandler mOnDeselectedAppointment;
        
        /// <summary>
        /// Handlers take an appointment and a time.
        /// </summary>
        public event DeselectedAppointmentHandler OnDeselectedAppointment
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnDeselectedAppointment = (DeselectedAppointmentHandler)Delegate.Combine(mOnDeselectedAppointment, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnDeselectedAppointment = (DeselectedAppointmentHandler)Delegate.Remove(mOnDeselectedAppointment, value);
            }
        }
        [SpecialName]
        protected void raise_OnDeselectedAppointment(Appointment appt, DateTime apptTime)
        {
            DeselectedAppointmentHandler handlers = mOnDeselectedAppointment;
            if (handlers != null)
            {
                handlers(appt, apptTime);
            }
        }

        private CreatedPlaceHandler mOnCreatedPlace;
        
        /// <summary>
        /// Handlers receive the newly created Place.
        /// </summary>
        public event CreatedPlaceHandler OnCreatedPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnCreatedPlace = (CreatedPlaceHandler)Delegate.Combine(mOnCreatedPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnCreatedPlace = (CreatedPlaceHandler)Delegate.Remove(mOnCreatedPlace, value);
            }
        }
        [SpecialName]
        protected void raise_OnCreatedPlace(Place newPlace)
        {
            CreatedPlaceHandler handlers = mOnCreatedPlace;
            if (handlers != null)
            {
                handlers(newPlace);
            }
        }

        private RenamingPlaceHandler mOnRenamingPlace;
        
        /// <summary>
        /// Handlers take the place and its proposed name.
        /// </summary>
        public event RenamingPlaceHandler OnRenamingPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnRenamingPlace = (RenamingPlaceHandler)Delegate.Combine(mOnRenamingPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnRenamingPlace = (RenamingPlaceHandler)Delegate.Remove(mOnRenamingPlace, value);
            }
        }
        [SpecialName]
        protected void raise_OnRenamingPlace(Place place, string newName)
        {
            RenamingPlaceHandler handlers = mOnRenamingPlace;
            if (handlers != null)
            {
                handlers(place, newName);
            }
        }

        private RenamedPlaceHandler mOnRenamedPlace;
        
        /// <summary>
        /// Handlers take only the renamed place.
        /// </summary>
        public event RenamedPlaceHandler OnRenamedPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnRenamedPlace = (RenamedPlaceHandler)Delegate.Combine(mOnRenamedPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnRenamedPlace = (RenamedPlaceHandler)Delegate.Remove(mOnRenamedPlace, value);
            }
        }
        [SpecialName]
        protected void raise_OnRenamedPlace(Place place)
        {
            RenamedPlaceHandler handlers = mOnRenamedPlace;
            if (handlers != null)
            {
                handlers(place);
            }
        }

        private DeletingPlaceHandler mOnDeletingPlace;
        
        /// <summary>
        /// Handlers take the place being deleted and its replacement.
        /// </summary>
        public event DeletingPlaceHandler OnDeletingPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnDeletingPlace = (DeletingPlaceHandler)Delegate.Combine(mOnDeletingPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnDeletingPlace = (DeletingPlaceHandler)Delegate.Remove(mOnDeletingPlace, value);
            }
        }
        /// <summary>
        /// Protected twin of broadcast_OnDeletingPlace, forwarding both places in the same order.
        /// </summary>
        [SpecialName]
        protected void raise_OnDeletingPlace(Place oldPlace, Place replacement)
        {
            DeletingPlaceHandler handlers = mOnDeletingPlace;
            if (handlers != null)
            {
                handlers(oldPlace, replacement);
            }
        }

        private DeletedPlaceHandler mOnDeletedPlace;
        
        /// <summary>
        /// Same two-place signature as OnDeletingPlace, with a separate list.
        /// </summary>
        public event DeletedPlaceHandler OnDeletedPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnDeletedPlace = (DeletedPlaceHandler)Delegate.Combine(mOnDeletedPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnDeletedPlace = (DeletedPlaceHandler)Delegate.Remove(mOnDeletedPlace, value);
            }
        }
        [SpecialName]
        protected void raise_OnDeletedPlace(Place oldPlace, Place replacement)
        {
            DeletedPlaceHandler handlers = mOnDeletedPlace;
            if (handlers != null)
            {
                handlers(oldPlace, replacement);
            }
        }

        private ChangedIncludedPlacesHandler mOnChangedIncludedPlaces;
        
        /// <summary>
        /// Handlers receive a Place.
        /// </summary>
        public event ChangedIncludedPlacesHandler OnChangedIncludedPlaces
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedIncludedPlaces = (ChangedIncludedPlacesHandler)Delegate.Combine(mOnChangedIncludedPlaces, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedIncludedPlaces = (ChangedIncludedPlacesHandler)Delegate.Remove(mOnChangedIncludedPlaces, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedIncludedPlaces(Place place)
        {
            ChangedIncludedPlacesHandler handlers = mOnChangedIncludedPlaces;
            if (handlers != null)
            {
                handlers(place);
            }
        }

        private ChangedPlaceNotesHandler mOnChangedPlaceNotes;
        
        /// <summary>
        /// Handlers receive a Place.
        /// </summary>
        public event ChangedPlaceNotesHandler OnChangedPlaceNotes
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedPlaceNotes = (ChangedPlaceNotesHandler)Delegate.Combine(mOnChangedPlaceNotes, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedPlaceNotes = (ChangedPlaceNotesHandler)Delegate.Remove(mOnChangedPlaceNotes, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedPlaceNotes(Place place)
        {
            ChangedPlaceNotesHandler handlers = mOnChangedPlaceNotes;
            if (handlers != null)
            {
                handlers(place);
            }
        }

        private ChangedPlaceHoursHandler mOnChangedPlaceHours;
        
        /// <summary>
        /// Handlers receive a Place.
        /// </summary>
        public event ChangedPlaceHoursHandler OnChangedPlaceHours
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedPlaceHours = (ChangedPlaceHoursHandler)Delegate.Combine(mOnChangedPlaceHours, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedPlaceHours = (ChangedPlaceHoursHandler)Delegate.Remove(mOnChangedPlaceHours, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedPlaceHours(Place place)
        {
            ChangedPlaceHoursHandler handlers = mOnChangedPlaceHours;
            if (handlers != null)
            {
                handlers(place);
            }
        }

        private RenamingWishHandler mOnRenamingWish;
        
        /// <summary>
        /// Handlers take the wish and its proposed name.
        /// </summary>
        public event RenamingWishHandler OnRenamingWish
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnRenamingWish = (RenamingWishHandler)Delegate.Combine(mOnRenamingWish, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnRenamingWish = (RenamingWishHandler)Delegate.Remove(mOnRenamingWish, value);
            }
        }
        [SpecialName]
        protected void raise_OnRenamingWish(Wish wish, string newName)
        {
            RenamingWishHandler handlers = mOnRenamingWish;
            if (handlers != null)
            {
                handlers(wish, newName);
            }
        }

        private ChangedWishNameHandler mOnChangedWishName;
        
        /// <summary>
        /// Handlers take only the wish.
        /// </summary>
        public event ChangedWishNameHandler OnChangedWishName
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishName = (ChangedWishNameHandler)Delegate.Combine(mOnChangedWishName, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishName = (ChangedWishNameHandler)Delegate.Remove(mOnChangedWishName, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishName(Wish wish)
        {
            ChangedWishNameHandler handlers = mOnChangedWishName;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private PurgedWishesHandler mOnPurgedWishes;
        
        /// <summary>
        /// Handlers take no arguments.
        /// </summary>
        public event PurgedWishesHandler OnPurgedWishes
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnPurgedWishes = (PurgedWishesHandler)Delegate.Combine(mOnPurgedWishes, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnPurgedWishes = (PurgedWishesHandler)Delegate.Remove(mOnPurgedWishes, value);
            }
        }
        [SpecialName]
        protected void raise_OnPurgedWishes()
        {
            PurgedWishesHandler handlers = mOnPurgedWishes;
            if (handlers != null)
            {
                handlers();
            }
        }

        private ChangedWishCreditsHandler mOnChangedWishCredits;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishCreditsHandler OnChangedWishCredits
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishCredits = (ChangedWishCreditsHandler)Delegate.Combine(mOnChangedWishCredits, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishCredits = (ChangedWishCreditsHandler)Delegate.Remove(mOnChangedWishCredits, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishCredits(Wish wish)
        {
            ChangedWishCreditsHandler handlers = mOnChangedWishCredits;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedDesiredCreditsHandler mOnChangedDesiredCredits;
        
        /// <summary>
        /// Handlers take no arguments.
        /// </summary>
        public event ChangedDesiredCreditsHandler OnChangedDesiredCredits
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedDesiredCredits = (ChangedDesiredCreditsHandler)Delegate.Combine(mOnChangedDesiredCredits, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedDesiredCredits = (ChangedDesiredCreditsHandler)Delegate.Remove(mOnChangedDesiredCredits, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedDesiredCredits()
        {
            ChangedDesiredCreditsHandler handlers = mOnChangedDesiredCredits;
            if (handlers != null)
            {
                handlers();
            }
        }

        private ChangedWishDoneHandler mOnChangedWishDone;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishDoneHandler OnChangedWishDone
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishDone = (ChangedWishDoneHandler)Delegate.Combine(mOnChangedWishDone, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishDone = (ChangedWishDoneHandler)Delegate.Remove(mOnChangedWishDone, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishDone(Wish wish)
        {
            ChangedWishDoneHandler handlers = mOnChangedWishDone;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishLastDoneHandler mOnChangedWishLastDone;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishLastDoneHandler OnChangedWishLastDone
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishLastDone = (ChangedWishLastDoneHandler)Delegate.Combine(mOnChangedWishLastDone, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishLastDone = (ChangedWishLastDoneHandler)Delegate.Remove(mOnChangedWishLastDone, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishLastDone(Wish wish)
        {
            ChangedWishLastDoneHandler handlers = mOnChangedWishLastDone;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishPlaceHandler mOnChangedWishPlace;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishPlaceHandler OnChangedWishPlace
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishPlace = (ChangedWishPlaceHandler)Delegate.Combine(mOnChangedWishPlace, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishPlace = (ChangedWishPlaceHandler)Delegate.Remove(mOnChangedWishPlace, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishPlace(Wish wish)
        {
            ChangedWishPlaceHandler handlers = mOnChangedWishPlace;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishImportanceHandler mOnChangedWishImportance;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishImportanceHandler OnChangedWishImportance
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishImportance = (ChangedWishImportanceHandler)Delegate.Combine(mOnChangedWishImportance, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishImportance = (ChangedWishImportanceHandler)Delegate.Remove(mOnChangedWishImportance, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishImportance(Wish wish)
        {
            ChangedWishImportanceHandler handlers = mOnChangedWishImportance;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishNotesHandler mOnChangedWishNotes;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishNotesHandler OnChangedWishNotes
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishNotes = (ChangedWishNotesHandler)Delegate.Combine(mOnChangedWishNotes, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishNotes = (ChangedWishNotesHandler)Delegate.Remove(mOnChangedWishNotes, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishNotes(Wish wish)
        {
            ChangedWishNotesHandler handlers = mOnChangedWishNotes;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishEffortHandler mOnChangedWishEffort;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishEffortHandler OnChangedWishEffort
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishEffort = (ChangedWishEffortHandler)Delegate.Combine(mOnChangedWishEffort, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishEffort = (ChangedWishEffortHandler)Delegate.Remove(mOnChangedWishEffort, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishEffort(Wish wish)
        {
            ChangedWishEffortHandler handlers = mOnChangedWishEffort;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishHueHandler mOnChangedWishHue;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishHueHandler OnChangedWishHue
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishHue = (ChangedWishHueHandler)Delegate.Combine(mOnChangedWishHue, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishHue = (ChangedWishHueHandler)Delegate.Remove(mOnChangedWishHue, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishHue(Wish wish)
        {
            ChangedWishHueHandler handlers = mOnChangedWishHue;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishGraphicAliasHandler mOnChangedWishGraphicAlias;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishGraphicAliasHandler OnChangedWishGraphicAlias
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishGraphicAlias = (ChangedWishGraphicAliasHandler)Delegate.Combine(mOnChangedWishGraphicAlias, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishGraphicAlias = (ChangedWishGraphicAliasHandler)Delegate.Remove(mOnChangedWishGraphicAlias, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishGraphicAlias(Wish wish)
        {
            ChangedWishGraphicAliasHandler handlers = mOnChangedWishGraphicAlias;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishScheduleHandler mOnChangedWishSchedule;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishScheduleHandler OnChangedWishSchedule
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishSchedule = (ChangedWishScheduleHandler)Delegate.Combine(mOnChangedWishSchedule, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishSchedule = (ChangedWishScheduleHandler)Delegate.Remove(mOnChangedWishSchedule, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishSchedule(Wish wish)
        {
            ChangedWishScheduleHandler handlers = mOnChangedWishSchedule;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishPeriodHandler mOnChangedWishPeriod;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishPeriodHandler OnChangedWishPeriod
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishPeriod = (ChangedWishPeriodHandler)Delegate.Combine(mOnChangedWishPeriod, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishPeriod = (ChangedWishPeriodHandler)Delegate.Remove(mOnChangedWishPeriod, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishPeriod(Wish wish)
        {
            ChangedWishPeriodHandler handlers = mOnChangedWishPeriod;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishLeadTimeHandler mOnChangedWishLeadTime;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishLeadTimeHandler OnChangedWishLeadTime
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishLeadTime = (ChangedWishLeadTimeHandler)Delegate.Combine(mOnChangedWishLeadTime, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishLeadTime = (ChangedWishLeadTimeHandler)Delegate.Remove(mOnChangedWishLeadTime, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishLeadTime(Wish wish)
        {
            ChangedWishLeadTimeHandler handlers = mOnChangedWishLeadTime;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ChangedWishIsStagedHandler mOnChangedWishIsStaged;
        
        /// <summary>
        /// Handlers receive a Wish.
        /// </summary>
        public event ChangedWishIsStagedHandler OnChangedWishIsStaged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishIsStaged = (ChangedWishIsStagedHandler)Delegate.Combine(mOnChangedWishIsStaged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishIsStaged = (ChangedWishIsStagedHandler)Delegate.Remove(mOnChangedWishIsStaged, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishIsStaged(Wish wish)
        {
            ChangedWishIsStagedHandler handlers = mOnChangedWishIsStaged;
            if (handlers != null)
            {
                handlers(wish);
            }
        }

        private ImportedWishesHandler mOnImportedWishes;
        
        /// <summary>
        /// Handlers take no arguments.
        /// </summary>
        public event ImportedWishesHandler OnImportedWishes
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnImportedWishes = (ImportedWishesHandler)Delegate.Combine(mOnImportedWishes, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnImportedWishes = (ImportedWishesHandler)Delegate.Remove(mOnImportedWishes, value);
            }
        }
        [SpecialName]
        protected void raise_OnImportedWishes()
        {
            ImportedWishesHandler handlers = mOnImportedWishes;
            if (handlers != null)
            {
                handlers();
            }
        }

        private MovedWishSectionHandler mOnMovedWishSection;
        
        /// <summary>
        /// Handlers receive the section-head Wish.
        /// </summary>
        public event MovedWishSectionHandler OnMovedWishSection
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnMovedWishSection = (MovedWishSectionHandler)Delegate.Combine(mOnMovedWishSection, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnMovedWishSection = (MovedWishSectionHandler)Delegate.Remove(mOnMovedWishSection, value);
            }
        }
        [SpecialName]
        protected void raise_OnMovedWishSection(Wish sectionHead)
        {
            MovedWishSectionHandler handlers = mOnMovedWishSection;
            if (handlers != null)
            {
                handlers(sectionHead);
            }
        }

        private ChangingWishSectionExistenceHandler mOnChangingWishSectionExistence;
        
        /// <summary>
        /// Handlers take a section head and two RecordExistence values, old before new.
        /// </summary>
        public event ChangingWishSectionExistenceHandler OnChangingWishSectionExistence
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangingWishSectionExistence = (ChangingWishSectionExistenceHandler)Delegate.Combine(mOnChangingWishSectionExistence, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangingWishSectionExistence = (ChangingWishSectionExistenceHandler)Delegate.Remove(mOnChangingWishSectionExistence, value);
            }
        }
        /// <summary>
        /// Protected twin of broadcast_OnChangingWishSectionExistence, with the same argument
        /// order.
        /// </summary>
        [SpecialName]
        protected void raise_OnChangingWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            ChangingWishSectionExistenceHandler handlers = mOnChangingWishSectionExistence;
            if (handlers != null)
            {
                handlers(sectionHead, oldExistence, newExistence);
            }
        }

        private ChangedWishSectionExistenceHandler mOnChangedWishSectionExistence;
        
        /// <summary>
        /// Same three-argument signature as the Changing event, with a separate list.
        /// </summary>
        public event ChangedWishSectionExistenceHandler OnChangedWishSectionExistence
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedWishSectionExistence = (ChangedWishSectionExistenceHandler)Delegate.Combine(mOnChangedWishSectionExistence, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedWishSectionExistence = (ChangedWishSectionExistenceHandler)Delegate.Remove(mOnChangedWishSectionExistence, value);
            }
        }
        [SpecialName]
        protected void raise_OnChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            ChangedWishSectionExistenceHandler handlers = mOnChangedWishSectionExistence;
            if (handlers != null)
            {
                handlers(sectionHead, oldExistence, newExistence);
            }
        }

        private ChangedActionQueueSerialNumberHandler mOnChangedActionQueueSerialNumber;
        
        /// <summary>
        /// Handlers take no arguments.
        /// </summary>
        public event ChangedActionQueueSerialNumberHandler OnChangedActionQueueSerialNumber
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnChangedActionQueueSerialNumber = (ChangedActionQueueSerialNumberHandler)Delegate.Combine(mOnChangedActionQueueSerialNumber, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnChangedActionQueueSerialNumber = (ChangedActionQueueSerialNumberHandler)Delegate.Remove(mOnChangedActionQueueSerialNumber, value);
            }
        }
        /// <summary>
        /// Protected twin of broadcast_OnChangedActionQueueSerialNumber; with no subscribers it
        /// does nothing.
        /// </summary>
        [SpecialName]
        protected void raise_OnChangedActionQueueSerialNumber()
        {
            ChangedActionQueueSerialNumberHandler handlers = mOnChangedActionQueueSerialNumber;
            if (handlers != null)
            {
                handlers();
            }
        }

        /// <summary>
        /// Raw native context, assigned once in the constructor and dereferenced by every property.
        /// Derived types can reach it directly.
        /// </summary>
        private protected unsafe global::Context* mContext;

        /// <summary>
        /// Created once in the constructor over the queue inside the native context, and returned
        /// by the ActionQueue property.
        /// </summary>
        ActionQueue mActionQueue;

        /// <summary>
        /// Native repeaters created in the constructor, each given this wrapper. A field stays null
        /// when NativeHeap.New returned null for it.
        /// </summary>
        unsafe global::Context.AppointmentMonitorRepeater* mAppointmentMonitorRepeater;
        unsafe global::Context.ContextMonitorRepeater* mContextMonitorRepeater;
        unsafe global::Context.PlaceMonitorRepeater* mPlaceMonitorRepeater;
        unsafe global::Context.WishMonitorRepeater* mWishMonitorRepeater;
        unsafe global::Context.ActionQueueMonitorRepeater* mActionQueueMonitorRepeater;

        /// <summary>
        /// Managed form of the native selected-field value, produced by SelectedField. The numbers
        /// are set explicitly, so a stored integer maps to the same member whatever the order of
        /// declaration.
        /// </summary>
        public enum FieldType
        {
            Notes = 2,
            Description = 1,
            NotSpecified = 0,
            NoField = NotSpecified,
            Name = Description,
            kTextField = Notes
        }

        /// <summary>
        /// Runs cleanup now instead of waiting for the garbage collector. Finalize is called
        /// directly, and the garbage collector will not call it again later.
        /// </summary>
        public void Release()
        {
            // Comes before Finalize, so the object is already out of finalization even if Finalize
            // throws.
            GC.SuppressFinalize(this);
            Finalize();
        }

    }
}
