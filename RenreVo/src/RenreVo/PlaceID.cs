/*
 * Wraps a place number where 0 means anywhere, 1 means all places and anything above 1 is a user
 * place.
 */
namespace RenreVo
{
    public struct PlaceID
    {
        private ulong mID;

        public PlaceID(ulong id)
        {
            mID = id;
            return;
        }

        /// <summary>
        /// Gives the same value as default(PlaceID), so both report IsAnywhere.
        /// </summary>
        public PlaceID()
        {
            mID = 0;
        }

        public bool IsAnywhere
        {
            get
            {
                return mID == 0;
            }
        }

        public bool IsAllPlaces
        {
            get
            {
                return mID == 1;
            }
        }

        public bool IsUserDefined
        {
            get
            {
                return mID > 1;
            }
        }
    }
}
