/*
 * Keeps two native object locators, one for wishes and one for places, both built with the same
 * gap. The two are cleared together but report their total heights separately, and the context
 * passed in is stored beside them.
 */
using System;

namespace RenreVo 
{
    public partial class ObjectLocator 
    {
        public unsafe ObjectLocator(Context context, int gap) 
        {
            mWishLocator = (WishObjectLocator*)CreateLocator(gap);
            mPlaceLocator = (PlaceObjectLocator*)CreateLocator(gap);
            mContext = context;
        }

        /// <summary>
        /// Allocates 28 raw native bytes and runs the native base constructor on them. Both
        /// locators are made as the base type and cast by the caller. If the allocation returns
        /// null, construction is skipped and null is returned.
        /// </summary>
        private static unsafe ObjectLocatorBase* CreateLocator(int gap)
        {
            ObjectLocatorBase* locator = (ObjectLocatorBase*)NativeMethods.operator_new(28u);
            bool constructed = false;
            try
            {
                if (locator != null)
                {
                    NativeMethods.object_locator_base_construct(locator, gap);
                }
                // Set only after the constructor returns, so if it throws the flag stays false and
                // the finally block frees the raw memory before the exception propagates.
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.operator_delete(locator);
                }
            }
            return locator;
        }

        /// <summary>
        /// Empties the wish locator first and then the place locator, both through the shared base
        /// clear call.
        /// </summary>
        public unsafe void clear() {
            NativeMethods.object_locator_base_clear((ObjectLocatorBase*)mWishLocator);
            NativeMethods.object_locator_base_clear((ObjectLocatorBase*)mPlaceLocator);
        }

        public unsafe int TotalWishHeight {
            get {
                return NativeMethods.object_locator_base_total_height((ObjectLocatorBase*)mWishLocator);
            }
        }
    
        public unsafe int TotalPlaceHeight {
            get {
                return NativeMethods.object_locator_base_total_height((ObjectLocatorBase*)mPlaceLocator);
            }
        }

        public void    Add( int high, Place place ) 
        {
        }

        public Place    LocationToPlace( int y, Range range ) 
        {
            return Place.Anywhere;
        }

        public Place    LocationToPlace( int y ) 
        {
            return Place.Anywhere;
        }

        public Range ObjectToLocation(Place place) 
        {
            return new Range(0,0);
        }

        /// <summary>
        /// A pair of coordinates, low then high, kept in public mutable fields; the constructor
        /// stores them as given and does not check their order.
        /// </summary>
        public class Range
        {
            public Range(int lowVal, int highVal) {
                low = lowVal;
                high = highVal;
            }
                
            public int   low;
            public int   high;
        }
    
        private unsafe WishObjectLocator*  mWishLocator;
        private unsafe PlaceObjectLocator* mPlaceLocator;
        private Context      mContext;
    }
}
