/*
 * A place where tasks can be done, with its name, notes, opening hours and the places it includes.
 * Wraps a native place record.
 */
using System;

namespace RenreVo
{
    public partial class Place
    {
        internal unsafe Place(PlaceRecord* place)
        {
            mPlaceRecord = place;
        }

        internal static unsafe Place Wrap(PlaceRecord* place)
        {
            return place == null ? null : new Place(place);
        }

        internal unsafe PlaceRecord* Unwrap()
        {
            return mPlaceRecord;
        }

        /// <summary>The place that stands for anywhere at all.</summary>
        public static Place Anywhere
        {
            get
            {
                unsafe
                {
                    return Wrap(NativeMethods.place_anywhere());
                }
            }
        }

        private unsafe PlaceRecord* mPlaceRecord;
    }
}
