/*
 * ObjectLocator owns two native locators, one for wishes and one for places. Each is allocated
 * with AllocHGlobal and initialized with the same gap. The total-height properties and clear
 * forward to them through ObjectLocatorBase. The Context passed in is kept alongside them.
 */
using System;
using System.Runtime.InteropServices;

namespace RenreVo {
public class ObjectLocator {
    unsafe private WishLocator *mWishLocator;
    unsafe private PlaceLocator *mPlaceLocator;
    private Context mContext;

    public unsafe ObjectLocator(Context context, int gap) {
	// The try/finally frees the raw block if Initialize throws, so a failed construction leaves no
	// allocation behind. The same pattern repeats for the place locator.
	WishLocator* wish = (WishLocator*)Marshal.AllocHGlobal(sizeof(WishLocator));
	bool wishConstructed = false;
	try {
	    // Initialization is skipped when the pointer is null. The pointer is still recorded as
	    // constructed.
	    if (wish != null)
		((ObjectLocatorBase*)wish)->Initialize(gap);
	    wishConstructed = true;
	} finally {
	    if (!wishConstructed)
		Marshal.FreeHGlobal((IntPtr)wish);
	}
	mWishLocator = wish;
	PlaceLocator* place = (PlaceLocator*)Marshal.AllocHGlobal(sizeof(PlaceLocator));
	bool placeConstructed = false;
	try {
	    if (place != null)
		((ObjectLocatorBase*)place)->Initialize(gap);
	    placeConstructed = true;
	} finally {
	    if (!placeConstructed)
		Marshal.FreeHGlobal((IntPtr)place);
	}
	mPlaceLocator = place;
	mContext = context;
    }

    /// <summary>
    /// Both locators are cleared, the wish locator first.
    /// </summary>
    public unsafe void clear() {
	((ObjectLocatorBase*)mWishLocator)->clear();
	((ObjectLocatorBase*)mPlaceLocator)->clear();
    }

    public unsafe int TotalWishHeight { get { return ((ObjectLocatorBase*)mWishLocator)->totalHeight(); } }
    public unsafe int TotalPlaceHeight { get { return ((ObjectLocatorBase*)mPlaceLocator)->totalHeight(); } }

    public void Add(int high, Place place) {}
    public Place LocationToPlace(int y, Range range) { return Place.Anywhere; }
    public Place LocationToPlace(int y) { return Place.Anywhere; }
    public Range ObjectToLocation(Place place) { return new Range(0, 0); }

    /** \brief Represents a low and high location. */
    public class Range {
	public int low;
	public int high;

	/// <summary>
	/// No ordering between low and high is enforced.
	/// </summary>
	public Range(int lowVal, int highVal) {
	    low = lowVal;  high = highVal;
	}
    }
}
}
