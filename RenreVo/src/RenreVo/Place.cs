/*
 * A place where tasks can be done, with its name, notes, opening hours and the places it includes.
 * Wraps a native place record; Anywhere and All Places are the two places every document shares.
 * Equality compares the wrapped records, so two wrappers of one place are equal.
 */
using System;

namespace RenreVo
{
    public unsafe partial class Place
    {
        internal Place(PlaceRecord* place)
        {
            mPlaceRecord = place;
        }

        internal static Place Wrap(PlaceRecord* place)
        {
            return place == null ? null : new Place(place);
        }

        internal PlaceRecord* Unwrap()
        {
            return mPlaceRecord;
        }

        /// <summary>The place that stands for anywhere at all.</summary>
        public static Place Anywhere
        {
            get
            {
                return Wrap(NativeMethods.place_anywhere());
            }
        }

        /// <summary>The place that stands for every place at once.</summary>
        public static Place AllPlaces
        {
            get
            {
                return Wrap(NativeMethods.place_all_places());
            }
        }

        /// <summary>The place of context with identifier id: Anywhere for 0, All Places for 1; null when there is none.</summary>
        public static Place FindExistingPlace(Context context, ulong id)
        {
            return Wrap(NativeMethods.place_find_existing(context.Unwrap(), id));
        }

        public string Name
        {
            get
            {
                return PlaceRecord.Name(mPlaceRecord);
            }
        }

        public string Notes
        {
            get
            {
                return (string)LBWindowsPlatform.String.Target(&mPlaceRecord->mNotes);
            }
        }

        /// <summary>A copy of the place's opening hours.</summary>
        public Hours Hours
        {
            get
            {
                return new Hours(&mPlaceRecord->mHours);
            }
        }

        /// <summary>True when other is one of the places this place includes.</summary>
        public bool IncludesPlace(Place other)
        {
            return PlaceRecord.Included(mPlaceRecord).Contains((IntPtr)other.mPlaceRecord);
        }

        /// <summary>The identifier of the place, as the document stores it.</summary>
        public ulong UnwrapPlaceID()
        {
            return mPlaceRecord->mID;
        }

        /// <summary>True when a sync left other versions of the place to choose from.</summary>
        public bool HasAnnotations()
        {
            return mPlaceRecord->mContext != null && ContextData.Of(mPlaceRecord->mContext).HasAnnotations((IntPtr)mPlaceRecord);
        }

        /// <summary>Marks the place as changed now, for sync.</summary>
        public void UpdateModificationStamp()
        {
            mPlaceRecord->mModificationStamp = ContextData.Of(mPlaceRecord->mContext).NewModificationStamp();
        }

        /// <summary>Takes the data of another version of this place (a sync annotation).</summary>
        public void CopyFrom(Place other)
        {
            NativeMethods.place_copy_from(mPlaceRecord, other.mPlaceRecord);
        }

        public override string ToString()
        {
            return Name;
        }

        public static bool operator ==(Place lhs, Place rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if ((object)lhs == null || (object)rhs == null)
            {
                return false;
            }
            return lhs.mPlaceRecord == rhs.mPlaceRecord;
        }

        public static bool operator !=(Place lhs, Place rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as Place);
        }

        public override int GetHashCode()
        {
            return ((IntPtr)mPlaceRecord).GetHashCode();
        }

        private PlaceRecord* mPlaceRecord;
    }
}
