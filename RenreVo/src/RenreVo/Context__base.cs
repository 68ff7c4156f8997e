/*
 * Wraps a pointer to a native context object and exposes parts of it to managed code, either by
 * calling native helpers on Module or by reading fields straight out of native memory at fixed
 * byte offsets. The constructor also wraps an action queue that lives inside the same native
 * block, and builds five native repeater objects, each of which is handed this wrapper.
 * Notifications come in through the internal broadcast_ methods. These forward to protected raise_
 * methods, which invoke whatever delegates were attached through the matching public events. Event
 * add, remove and raise all lock on the instance, so subscription changes and dispatch for one
 * wrapper never overlap.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace RenreVo
{
    public partial class Context
    {
        /// <summary>
        /// Managed mirror of the integer stored for the selected field. SelectedField turns the raw
        /// value into one of these members by explicit cases, so the numbers here have to agree
        /// with what the native side writes at that offset.
        /// </summary>
        public enum FieldType
        {
            Description = 1,
            Notes = 2,
            NotSpecified = 0
        }

        /// <summary>
        /// Being const, this value is copied into every assembly that reads it when that assembly
        /// is compiled, so changing it takes effect in other callers only once they are rebuilt.
        /// </summary>
        public const int kMaximumWishLevel = 8;

        /// <summary>
        /// Backing delegates for the public events below, one per event. Each starts null, and null
        /// means nobody is subscribed, which is why every raise_ method tests for null before
        /// invoking. Apart from the constructor, they are changed only inside the synchronized add
        /// and remove accessors.
        /// </summary>
        private CreatedAppointmentHandler mOnCreatedAppointment;
        private DeletingAppointmentHandler mOnDeletingAppointment;
        private DeletedAppointmentHandler mOnDeletedAppointment;
        private AppointmentDurationChangedHandler mOnAppointmentDurationChanged;
        private AppointmentStartTimeChangedHandler mOnAppointmentStartTimeChanged;
        private AppointmentScheduleChangingHandler mOnAppointmentScheduleChanging;
        private AppointmentScheduleChangedHandler mOnAppointmentScheduleChanged;
        private AppointmentNotesChangedHandler mOnAppointmentNotesChanged;
        private SelectedWishHandler mOnSelectedWish;
        private DeselectedWishHandler mOnDeselectedWish;
        private SelectedPlaceHandler mOnSelectedPlace;
        private DeselectedPlaceHandler mOnDeselectedPlace;
        private SelectedAppointmentHandler mOnSelectedAppointment;
        private DeselectedAppointmentHandler mOnDeselectedAppointment;
        private CreatedPlaceHandler mOnCreatedPlace;
        private RenamingPlaceHandler mOnRenamingPlace;
        private RenamedPlaceHandler mOnRenamedPlace;
        private DeletingPlaceHandler mOnDeletingPlace;
        private DeletedPlaceHandler mOnDeletedPlace;
        private ChangedIncludedPlacesHandler mOnChangedIncludedPlaces;
        private ChangedPlaceNotesHandler mOnChangedPlaceNotes;
        private ChangedPlaceHoursHandler mOnChangedPlaceHours;
        private RenamingWishHandler mOnRenamingWish;
        private ChangedWishNameHandler mOnChangedWishName;
        private PurgedWishesHandler mOnPurgedWishes;
        private ChangedWishCreditsHandler mOnChangedWishCredits;
        private ChangedDesiredCreditsHandler mOnChangedDesiredCredits;
        private ChangedWishDoneHandler mOnChangedWishDone;
        private ChangedWishLastDoneHandler mOnChangedWishLastDone;
        private ChangedWishPlaceHandler mOnChangedWishPlace;
        private ChangedWishImportanceHandler mOnChangedWishImportance;
        private ChangedWishNotesHandler mOnChangedWishNotes;
        private ChangedWishEffortHandler mOnChangedWishEffort;
        private ChangedWishHueHandler mOnChangedWishHue;
        private ChangedWishGraphicAliasHandler mOnChangedWishGraphicAlias;
        private ChangedWishScheduleHandler mOnChangedWishSchedule;
        private ChangedWishPeriodHandler mOnChangedWishPeriod;
        private ChangedWishLeadTimeHandler mOnChangedWishLeadTime;
        private ChangedWishIsStagedHandler mOnChangedWishIsStaged;
        private ImportedWishesHandler mOnImportedWishes;
        private MovedWishSectionHandler mOnMovedWishSection;
        private ChangingWishSectionExistenceHandler mOnChangingWishSectionExistence;
        private ChangedWishSectionExistenceHandler mOnChangedWishSectionExistence;
        private ChangedActionQueueSerialNumberHandler mOnChangedActionQueueSerialNumber;

        /* public functions */
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool operator ==(Context lhs, Context rhs)
        {
            // Two wrappers count as equal when they wrap the same native context, not only when
            // they are the same object. The same reference, including both null, yields true at
            // once; otherwise both must be non-null and their Unwrap pointers must match. For
            // example, two separate Wrap calls on one native pointer give two objects that compare
            // equal, while a wrapper compared with null gives false. The casts to object make the
            // null tests plain reference checks, so they do not call back into this operator.
            return (!ReferenceEquals(lhs, rhs)) ? ((object)lhs != null && (object)rhs != null && (IntPtr)lhs.Unwrap() == (IntPtr)rhs.Unwrap()) : true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(Context lhs, Context rhs)
        {
            // Defined as the exact negation of ==, so the two operators can never disagree.
            return !(lhs == rhs);
        }

        /// <summary>
        /// Passes the native context, reinterpreted as a LifeBalancePrefs pointer, to Module.ContextRandomNumber
        /// and returns its 64-bit result unchanged; nothing is cached or adjusted on the managed
        /// side.
        /// </summary>
        public unsafe ulong GetRandomNumber()
        {
            return Module.ContextRandomNumber((LifeBalancePrefs*)mContext);
        }

        public unsafe double RebalanceWeight
        {
            get
            {
                // Reads a double straight from byte offset 96 of the native context on every
                // access. The value is never cached, so it reflects whatever the native side last
                // stored there, and the offset has to stay in step with the native layout or the
                // getter returns unrelated bytes.
                return *(double*)((IntPtr)mContext + 96);
            }
        }

        public unsafe bool MajorFeaturesAreEnabled
        {
            // The MarshalAs U1 attribute describes the return as a one-byte boolean for interop;
            // the flag is fetched from Module.fqr again on each read rather than remembered.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return Module.fqr(mContext);
            }
        }

        /// <summary>
        /// Forwards to Module.ContextDeselect with the native context. The wrapper keeps no selection state of
        /// its own; SelectedField and the other selection getters read native memory each time, so
        /// they see whatever the native call leaves behind.
        /// </summary>
        public unsafe void Deselect()
        {
            Module.ContextDeselect(mContext);
        }

        public unsafe ulong ContextID
        {
            get
            {
                // Reads a signed 64-bit value at byte offset 248 and reinterprets it as unsigned,
                // so the bit pattern is kept: a stored -1 comes back as 18446744073709551615
                // rather than failing or being clamped.
                return (ulong)(*(long*)((IntPtr)mContext + 248));
            }
        }

        public unsafe FieldType SelectedField
        {
            get
            {
                // Raw selector read from byte offset 284; the switch below recognises only 0, 1
                // and 2.
                int result = *(int*)((IntPtr)mContext + 284);
                switch (result)
                {
                    case 0:
                        return FieldType.NotSpecified;
                    case 1:
                        return FieldType.Description;
                    case 2:
                        return FieldType.Notes;
                }
                // Any other raw value, for example 5 or -1, falls out of the switch and is
                // reported as NotSpecified instead of being cast unchecked to the enum.
                return FieldType.NotSpecified;
            }
        }

        public unsafe int SelectedFieldStart
        {
            get
            {
                // Start and length sit in the two ints right after the selector, at offsets 288
                // and 292. Each property does its own read, so a caller that wants a matching pair
                // should read both with nothing in between that writes to the native context.
                return *(int*)((IntPtr)mContext + 288);
            }
        }

        public unsafe int SelectedFieldLength
        {
            get
            {
                // Returned exactly as stored, with no range check against any text, so a caller
                // using start and length as a substring range should clamp them to the text it
                // holds.
                return *(int*)((IntPtr)mContext + 292);
            }
        }

        public ActionQueue ActionQueue
        {
            get
            {
                // Always the one ActionQueue instance built in the constructor; it is never
                // replaced, so callers may keep the reference.
                return mActionQueue;
            }
        }

        public void Perform(string name, Action action)
        {
            // Same as calling ActionQueue.Perform with these arguments: name and action pass
            // through unchanged, and any exception from Perform reaches the caller.
            mActionQueue.Perform(name, action);
        }

        public unsafe void SanityCheck(SanityChecker checker)
        {
            // checker.Unwrap() is evaluated before the native call, so a null checker throws
            // NullReferenceException on the managed side and Module.ContextSanityCheck is never reached.
            Module.ContextSanityCheck(mContext, checker.Unwrap());
        }

        public unsafe void GenerateNewContextID()
        {
            // Forwards to Module.ContextGenerateNewID. ContextID caches nothing, so its next read shows whatever
            // value the native context then holds at offset 248, and no managed state has to be
            // refreshed here.
            Module.ContextGenerateNewID(mContext);
        }

        /* protected functions */
        private protected unsafe Context(global::Context* context)
        {
            // mContext is set first and the action queue wrapper second, so both already hold
            // their final values when this object is handed to the native repeater constructors
            // further down.
            mContext = context;
            // The action queue is not allocated separately: its native address is 312 bytes into
            // the context's own block. The ActionQueue wrapper is therefore usable only for as
            // long as that native context is alive.
            mActionQueue = new ActionQueue((global::ActionQueue*)((IntPtr)context + 312));
            // Every repeater pointer and event delegate starts out null; the repeaters are filled
            // in one at a time below.
            mAppointmentMonitorRepeater = null;
            mContextMonitorRepeater = null;
            mPlaceMonitorRepeater = null;
            mWishMonitorRepeater = null;
            mActionQueueMonitorRepeater = null;
            // No handlers exist until a caller attaches one through the public events, so any
            // notification raised before that is dropped by the null checks in the raise_ methods.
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

            // Each repeater is built in two steps. Module.@new reserves 36 raw bytes, then a
            // native constructor (Module.NewAppointmentMonitorRepeater here) builds the repeater in that memory and is given
            // this wrapper. If the allocation returns null, construction is skipped and the field
            // stays null. If the constructor throws, the raw block is released with Module.delete
            // and the exception is rethrown, so the block is not lost and the partly built wrapper
            // never reaches a caller.
            AppointmentMonitorRepeater* appointmentMemory = (AppointmentMonitorRepeater*)Module.@new(36u);
            try
            {
                // What gets stored is the pointer returned by the native constructor, not the raw
                // allocation.
                mAppointmentMonitorRepeater = appointmentMemory != null ? (AppointmentMonitorRepeater*)Module.NewAppointmentMonitorRepeater(appointmentMemory, this) : null;
            }
            catch
            {
                Module.delete((void*)appointmentMemory);
                throw;
            }

            // The context repeater uses the same pattern with Module.NewContextMonitorRepeater. The five are built in a
            // fixed order (appointment, context, place, wish, action queue), and a throw at any
            // step stops the later ones from being built.
            ContextMonitorRepeater* contextMemory = (ContextMonitorRepeater*)Module.@new(36u);
            try
            {
                mContextMonitorRepeater = contextMemory != null ? (ContextMonitorRepeater*)Module.NewContextMonitorRepeater(contextMemory, this) : null;
            }
            catch
            {
                Module.delete((void*)contextMemory);
                throw;
            }

            PlaceMonitorRepeater* placeMemory = (PlaceMonitorRepeater*)Module.@new(36u);
            try
            {
                mPlaceMonitorRepeater = placeMemory != null ? (PlaceMonitorRepeater*)Module.NewPlaceMonitorRepeater(placeMemory, this) : null;
            }
            catch
            {
                Module.delete((void*)placeMemory);
                throw;
            }

            WishMonitorRepeater* wishMemory = (WishMonitorRepeater*)Module.@new(36u);
            try
            {
                mWishMonitorRepeater = wishMemory != null ? (WishMonitorRepeater*)Module.NewWishMonitorRepeater(wishMemory, this) : null;
            }
            catch
            {
                Module.delete((void*)wishMemory);
                throw;
            }

            // Built last; by the time this runs, the four earlier repeater fields already hold
            // constructed objects or null from a failed allocation.
            ActionQueueMonitorRepeater* actionQueueMemory = (ActionQueueMonitorRepeater*)Module.@new(36u);
            try
            {
                mActionQueueMonitorRepeater = actionQueueMemory != null ? (ActionQueueMonitorRepeater*)Module.NewActionQueueMonitorRepeater(actionQueueMemory, this) : null;
            }
            catch
            {
                Module.delete((void*)actionQueueMemory);
                throw;
            }
        }

        /// <summary>
        /// Raw pointer to the native context this wrapper stands for. Derived classes can read it,
        /// and every property above dereferences it at fixed offsets, so it must point at a live
        /// native context for as long as the wrapper is used.
        /// </summary>
        protected unsafe global::Context* mContext;
        /// <summary>
        /// Created once in the constructor over memory inside the native context; reached through
        /// the ActionQueue property and Perform.
        /// </summary>
        private ActionQueue mActionQueue;

        internal static unsafe Context Wrap(global::Context* context)
        {
            // Wrap never looks for an existing wrapper. Each call creates a new object with its
            // own five native repeaters, which is why wrappers must be compared with == rather
            // than ReferenceEquals.
            return new Context(context);
        }

        internal unsafe global::Context* Unwrap()
        {
            // Hands back the exact pointer given to the constructor; == compares wrappers through
            // it.
            return mContext;
        }

        /// <summary>
        /// The broadcast_ methods are the internal entry points for notifications. Each passes its
        /// arguments unchanged to the matching raise_ method, which takes the instance lock and
        /// invokes subscribers. A broadcast with no subscribers does nothing, and an exception
        /// thrown by a handler propagates back to whoever called broadcast_.
        /// </summary>
        internal void broadcast_OnCreatedAppointment(Appointment appt)
        {
            raise_OnCreatedAppointment(appt);
        }

        /// <summary>
        /// Deleting and Deleted are separate events, and this class does not order them itself;
        /// subscribers see them in whatever order the broadcast_ calls arrive.
        /// </summary>
        internal void broadcast_OnDeletingAppointment(Appointment appt)
        {
            raise_OnDeletingAppointment(appt);
        }

        internal void broadcast_OnDeletedAppointment(Appointment appt)
        {
            raise_OnDeletedAppointment(appt);
        }

        internal void broadcast_OnAppointmentDurationChanged(Appointment appt)
        {
            raise_OnAppointmentDurationChanged(appt);
        }

        internal void broadcast_OnAppointmentStartTimeChanged(Appointment appt)
        {
            raise_OnAppointmentStartTimeChanged(appt);
        }

        internal void broadcast_OnAppointmentScheduleChanging(Appointment appt)
        {
            raise_OnAppointmentScheduleChanging(appt);
        }

        internal void broadcast_OnAppointmentScheduleChanged(Appointment appt)
        {
            raise_OnAppointmentScheduleChanged(appt);
        }

        internal void broadcast_OnAppointmentNotesChanged(Appointment appt)
        {
            raise_OnAppointmentNotesChanged(appt);
        }

        /// <summary>
        /// Wish selection notifications carry only the wish; unlike the appointment ones below,
        /// they have no time argument.
        /// </summary>
        internal void broadcast_OnSelectedWish(Wish wish)
        {
            raise_OnSelectedWish(wish);
        }

        internal void broadcast_OnDeselectedWish(Wish wish)
        {
            raise_OnDeselectedWish(wish);
        }

        internal void broadcast_OnSelectedPlace(Place place)
        {
            raise_OnSelectedPlace(place);
        }

        internal void broadcast_OnDeselectedPlace(Place place)
        {
            raise_OnDeselectedPlace(place);
        }

        /// <summary>
        /// MarshalAs U1 declares the native form of isReplica as a one-byte boolean; appt, apptTime
        /// and isReplica reach subscribers unchanged.
        /// </summary>
        internal void broadcast_OnSelectedAppointment(Appointment appt, DateTime apptTime, [MarshalAs(UnmanagedType.U1)] bool isReplica)
        {
            raise_OnSelectedAppointment(appt, apptTime, isReplica);
        }

        /// <summary>
        /// Deselection passes the appointment and its time but no replica flag, so a subscriber
        /// that needs the flag must keep it from the matching selection notification.
        /// </summary>
        internal void broadcast_OnDeselectedAppointment(Appointment appt, DateTime apptTime)
        {
            raise_OnDeselectedAppointment(appt, apptTime);
        }

        internal void broadcast_OnCreatedPlace(Place newPlace)
        {
            raise_OnCreatedPlace(newPlace);
        }

        /// <summary>
        /// Carries the place together with the incoming name. The string is not checked here, so
        /// null or empty reaches subscribers as given.
        /// </summary>
        internal void broadcast_OnRenamingPlace(Place place, string newName)
        {
            raise_OnRenamingPlace(place, newName);
        }

        internal void broadcast_OnRenamedPlace(Place place)
        {
            raise_OnRenamedPlace(place);
        }

        /// <summary>
        /// Both deletion notifications pass the place being removed and a replacement place. Either
        /// reference is forwarded as given, including null.
        /// </summary>
        internal void broadcast_OnDeletingPlace(Place oldPlace, Place replacement)
        {
            raise_OnDeletingPlace(oldPlace, replacement);
        }

        internal void broadcast_OnDeletedPlace(Place oldPlace, Place replacement)
        {
            raise_OnDeletedPlace(oldPlace, replacement);
        }

        internal void broadcast_OnChangedIncludedPlaces(Place place)
        {
            raise_OnChangedIncludedPlaces(place);
        }

        internal void broadcast_OnChangedPlaceNotes(Place place)
        {
            raise_OnChangedPlaceNotes(place);
        }

        internal void broadcast_OnChangedPlaceHours(Place place)
        {
            raise_OnChangedPlaceHours(place);
        }

        /// <summary>
        /// Like the place rename, the wish rename carries the incoming name, while
        /// OnChangedWishName carries only the wish.
        /// </summary>
        internal void broadcast_OnRenamingWish(Wish wish, string newName)
        {
            raise_OnRenamingWish(wish, newName);
        }

        internal void broadcast_OnChangedWishName(Wish wish)
        {
            raise_OnChangedWishName(wish);
        }

        /// <summary>
        /// Parameterless: subscribers learn only that a purge happened and must query the engine
        /// for what is left.
        /// </summary>
        internal void broadcast_OnPurgedWishes()
        {
            raise_OnPurgedWishes();
        }

        internal void broadcast_OnChangedWishCredits(Wish wish)
        {
            raise_OnChangedWishCredits(wish);
        }

        /// <summary>
        /// Also parameterless; no wish is attached, unlike OnChangedWishCredits just above.
        /// </summary>
        internal void broadcast_OnChangedDesiredCredits()
        {
            raise_OnChangedDesiredCredits();
        }

        internal void broadcast_OnChangedWishDone(Wish wish)
        {
            raise_OnChangedWishDone(wish);
        }

        internal void broadcast_OnChangedWishLastDone(Wish wish)
        {
            raise_OnChangedWishLastDone(wish);
        }

        internal void broadcast_OnChangedWishPlace(Wish wish)
        {
            raise_OnChangedWishPlace(wish);
        }

        internal void broadcast_OnChangedWishImportance(Wish wish)
        {
            raise_OnChangedWishImportance(wish);
        }

        internal void broadcast_OnChangedWishNotes(Wish wish)
        {
            raise_OnChangedWishNotes(wish);
        }

        internal void broadcast_OnChangedWishEffort(Wish wish)
        {
            raise_OnChangedWishEffort(wish);
        }

        internal void broadcast_OnChangedWishHue(Wish wish)
        {
            raise_OnChangedWishHue(wish);
        }

        internal void broadcast_OnChangedWishGraphicAlias(Wish wish)
        {
            raise_OnChangedWishGraphicAlias(wish);
        }

        internal void broadcast_OnChangedWishSchedule(Wish wish)
        {
            raise_OnChangedWishSchedule(wish);
        }

        internal void broadcast_OnChangedWishPeriod(Wish wish)
        {
            raise_OnChangedWishPeriod(wish);
        }

        internal void broadcast_OnChangedWishLeadTime(Wish wish)
        {
            raise_OnChangedWishLeadTime(wish);
        }

        internal void broadcast_OnChangedWishIsStaged(Wish wish)
        {
            raise_OnChangedWishIsStaged(wish);
        }

        /// <summary>
        /// Parameterless, like the purge notification, so subscribers must rescan to find what
        /// arrived.
        /// </summary>
        internal void broadcast_OnImportedWishes()
        {
            raise_OnImportedWishes();
        }

        /// <summary>
        /// Section notifications identify the section by its head wish.
        /// </summary>
        internal void broadcast_OnMovedWishSection(Wish sectionHead)
        {
            raise_OnMovedWishSection(sectionHead);
        }

        /// <summary>
        /// Both existence notifications forward the old and new RecordExistence values unchanged.
        /// No check that they differ is made here, so a call with equal values still reaches
        /// subscribers.
        /// </summary>
        internal void broadcast_OnChangingWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            raise_OnChangingWishSectionExistence(sectionHead, oldExistence, newExistence);
        }

        internal void broadcast_OnChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            raise_OnChangedWishSectionExistence(sectionHead, oldExistence, newExistence);
        }

        /// <summary>
        /// Carries no arguments; a subscriber that needs the new serial number has to obtain it
        /// elsewhere.
        /// </summary>
        internal void broadcast_OnChangedActionQueueSerialNumber()
        {
            raise_OnChangedActionQueueSerialNumber();
        }

        /// <summary>
        /// Each public event uses explicit accessors over its private delegate field.
        /// Delegate.Combine appends the handler to the invocation list, so adding the same handler
        /// twice makes it run twice, and combining with a null value leaves the list unchanged.
        /// Both accessors are Synchronized, which locks on this instance, so two threads
        /// subscribing at once cannot lose each other's update.
        /// </summary>
        public event CreatedAppointmentHandler OnCreatedAppointment
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mOnCreatedAppointment = (CreatedAppointmentHandler)Delegate.Combine(mOnCreatedAppointment, value);
            }
            // Delegate.Remove drops only the last matching occurrence. Removing a handler that was
            // never added leaves the list unchanged, and removing the final one sets the field
            // back to null.
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnCreatedAppointment = (CreatedAppointmentHandler)Delegate.Remove(mOnCreatedAppointment, value);
            }
        }

        /// <summary>
        /// Synchronized takes the same instance lock as add and remove, so the null check and the
        /// call see the same list. Handlers therefore run while the lock is held: another thread
        /// trying to subscribe waits until they return, while a handler on the same thread can
        /// still subscribe or unsubscribe because the monitor is re-entrant. If a handler throws,
        /// the handlers after it in the list are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnCreatedAppointment(Appointment appt)
        {
            if (mOnCreatedAppointment != null)
            {
                // Delegates are immutable, so a handler that unsubscribes itself during this call
                // does not stop the current dispatch; the shorter list applies from the next
                // raise.
                mOnCreatedAppointment(appt);
            }
        }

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
        /// Like every raise_ method, this returns only after all handlers have finished, so
        /// whatever called broadcast_ is held up until every subscriber is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnDeletingAppointment(Appointment appt)
        {
            if (mOnDeletingAppointment != null)
            {
                mOnDeletingAppointment(appt);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnDeletedAppointment(Appointment appt)
        {
            if (mOnDeletedAppointment != null)
            {
                mOnDeletedAppointment(appt);
            }
        }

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

        /// <summary>
        /// Subscribers get only the appointment; they must read the new duration from it, since no
        /// old or new value is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnAppointmentDurationChanged(Appointment appt)
        {
            if (mOnAppointmentDurationChanged != null)
            {
                mOnAppointmentDurationChanged(appt);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnAppointmentStartTimeChanged(Appointment appt)
        {
            if (mOnAppointmentStartTimeChanged != null)
            {
                mOnAppointmentStartTimeChanged(appt);
            }
        }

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
        /// The Changing and Changed schedule events are distinct delegates, so a subscriber wanting
        /// both has to attach to each one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnAppointmentScheduleChanging(Appointment appt)
        {
            if (mOnAppointmentScheduleChanging != null)
            {
                mOnAppointmentScheduleChanging(appt);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnAppointmentScheduleChanged(Appointment appt)
        {
            if (mOnAppointmentScheduleChanged != null)
            {
                mOnAppointmentScheduleChanged(appt);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnAppointmentNotesChanged(Appointment appt)
        {
            if (mOnAppointmentNotesChanged != null)
            {
                mOnAppointmentNotesChanged(appt);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnSelectedWish(Wish wish)
        {
            if (mOnSelectedWish != null)
            {
                mOnSelectedWish(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnDeselectedWish(Wish wish)
        {
            if (mOnDeselectedWish != null)
            {
                mOnDeselectedWish(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnSelectedPlace(Place place)
        {
            if (mOnSelectedPlace != null)
            {
                mOnSelectedPlace(place);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnDeselectedPlace(Place place)
        {
            if (mOnDeselectedPlace != null)
            {
                mOnDeselectedPlace(place);
            }
        }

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
        /// The three values reach every handler in list order; each handler sees the same appt,
        /// apptTime and isReplica.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnSelectedAppointment(Appointment appt, DateTime apptTime, bool isReplica)
        {
            if (mOnSelectedAppointment != null)
            {
                mOnSelectedAppointment(appt, apptTime, isReplica);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnDeselectedAppointment(Appointment appt, DateTime apptTime)
        {
            if (mOnDeselectedAppointment != null)
            {
                mOnDeselectedAppointment(appt, apptTime);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnCreatedPlace(Place newPlace)
        {
            if (mOnCreatedPlace != null)
            {
                mOnCreatedPlace(newPlace);
            }
        }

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

        /// <summary>
        /// The name is handed over as a separate argument rather than read from the place, so
        /// handlers can compare it with the place's current name.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnRenamingPlace(Place place, string newName)
        {
            if (mOnRenamingPlace != null)
            {
                mOnRenamingPlace(place, newName);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnRenamedPlace(Place place)
        {
            if (mOnRenamedPlace != null)
            {
                mOnRenamedPlace(place);
            }
        }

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
        /// Handlers for deletion run under the instance lock and should not block waiting on
        /// another thread that subscribes to this wrapper, because that thread would wait on the
        /// same lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnDeletingPlace(Place oldPlace, Place replacement)
        {
            if (mOnDeletingPlace != null)
            {
                mOnDeletingPlace(oldPlace, replacement);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnDeletedPlace(Place oldPlace, Place replacement)
        {
            if (mOnDeletedPlace != null)
            {
                mOnDeletedPlace(oldPlace, replacement);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedIncludedPlaces(Place place)
        {
            if (mOnChangedIncludedPlaces != null)
            {
                mOnChangedIncludedPlaces(place);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedPlaceNotes(Place place)
        {
            if (mOnChangedPlaceNotes != null)
            {
                mOnChangedPlaceNotes(place);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedPlaceHours(Place place)
        {
            if (mOnChangedPlaceHours != null)
            {
                mOnChangedPlaceHours(place);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnRenamingWish(Wish wish, string newName)
        {
            if (mOnRenamingWish != null)
            {
                mOnRenamingWish(wish, newName);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishName(Wish wish)
        {
            if (mOnChangedWishName != null)
            {
                mOnChangedWishName(wish);
            }
        }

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

        /// <summary>
        /// With no arguments there is nothing to forward; the only decision is whether any handler
        /// is attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnPurgedWishes()
        {
            if (mOnPurgedWishes != null)
            {
                mOnPurgedWishes();
            }
        }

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

        /// <summary>
        /// Per-wish credit changes and the parameterless desired-credits change below go to
        /// different subscriber lists, so attaching to one does not deliver the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishCredits(Wish wish)
        {
            if (mOnChangedWishCredits != null)
            {
                mOnChangedWishCredits(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedDesiredCredits()
        {
            if (mOnChangedDesiredCredits != null)
            {
                mOnChangedDesiredCredits();
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishDone(Wish wish)
        {
            if (mOnChangedWishDone != null)
            {
                mOnChangedWishDone(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishLastDone(Wish wish)
        {
            if (mOnChangedWishLastDone != null)
            {
                mOnChangedWishLastDone(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishPlace(Wish wish)
        {
            if (mOnChangedWishPlace != null)
            {
                mOnChangedWishPlace(wish);
            }
        }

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

        /// <summary>
        /// Carries only the wish; handlers read the new importance from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishImportance(Wish wish)
        {
            if (mOnChangedWishImportance != null)
            {
                mOnChangedWishImportance(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishNotes(Wish wish)
        {
            if (mOnChangedWishNotes != null)
            {
                mOnChangedWishNotes(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishEffort(Wish wish)
        {
            if (mOnChangedWishEffort != null)
            {
                mOnChangedWishEffort(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishHue(Wish wish)
        {
            if (mOnChangedWishHue != null)
            {
                mOnChangedWishHue(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishGraphicAlias(Wish wish)
        {
            if (mOnChangedWishGraphicAlias != null)
            {
                mOnChangedWishGraphicAlias(wish);
            }
        }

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

        /// <summary>
        /// The schedule, period and lead-time events below are separate lists, so a change reported
        /// through one does not reach subscribers of the others.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishSchedule(Wish wish)
        {
            if (mOnChangedWishSchedule != null)
            {
                mOnChangedWishSchedule(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishPeriod(Wish wish)
        {
            if (mOnChangedWishPeriod != null)
            {
                mOnChangedWishPeriod(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishLeadTime(Wish wish)
        {
            if (mOnChangedWishLeadTime != null)
            {
                mOnChangedWishLeadTime(wish);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishIsStaged(Wish wish)
        {
            if (mOnChangedWishIsStaged != null)
            {
                mOnChangedWishIsStaged(wish);
            }
        }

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

        /// <summary>
        /// Dispatched under the instance lock like the other parameterless events; handlers that
        /// rescan many wishes here keep other threads' subscription changes waiting meanwhile.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnImportedWishes()
        {
            if (mOnImportedWishes != null)
            {
                mOnImportedWishes();
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnMovedWishSection(Wish sectionHead)
        {
            if (mOnMovedWishSection != null)
            {
                mOnMovedWishSection(sectionHead);
            }
        }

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
        /// Old and new existence values are passed in that order to every handler; nothing is
        /// stored on this wrapper, so the pair is available only during the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangingWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            if (mOnChangingWishSectionExistence != null)
            {
                mOnChangingWishSectionExistence(sectionHead, oldExistence, newExistence);
            }
        }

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

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedWishSectionExistence(Wish sectionHead, RecordExistence oldExistence, RecordExistence newExistence)
        {
            if (mOnChangedWishSectionExistence != null)
            {
                mOnChangedWishSectionExistence(sectionHead, oldExistence, newExistence);
            }
        }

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
        /// Raised under the instance lock; a handler may read ActionQueue freely, since that
        /// property takes no lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void raise_OnChangedActionQueueSerialNumber()
        {
            if (mOnChangedActionQueueSerialNumber != null)
            {
                mOnChangedActionQueueSerialNumber();
            }
        }

        /// <summary>
        /// Tells the runtime not to finalize this object later, then runs Finalize at once on the
        /// calling thread, so the cleanup happens at a known point instead of on the finalizer
        /// thread. Suppression comes first, so the runtime does not queue the object for
        /// finalization afterwards.
        /// </summary>
        public void __dtor()
        {
            GC.SuppressFinalize(this);
            Finalize();
        }

        /// <summary>
        /// Raw native pointers to the five repeaters built in the constructor. Each holds either
        /// the object returned by its native constructor or null if its 36-byte allocation returned
        /// null, and each is assigned only in the constructor.
        /// </summary>
        private unsafe Context.AppointmentMonitorRepeater* mAppointmentMonitorRepeater;
        private unsafe Context.ContextMonitorRepeater* mContextMonitorRepeater;
        private unsafe Context.PlaceMonitorRepeater* mPlaceMonitorRepeater;
        private unsafe Context.WishMonitorRepeater* mWishMonitorRepeater;
        private unsafe Context.ActionQueueMonitorRepeater* mActionQueueMonitorRepeater;
    }
}
