/*
 * Exposes a Palm user's stored ID, and reads the user count from User_GetCount again on every get.
 */
namespace Raltenex.Palm {
	public partial struct User {
		private uint	mPalmUserID;
		
		public uint ID {
			get {
				return mPalmUserID;
			}
		}
		
		public static short Count {
			get {
				return User_GetCount();
			}
		}
	}
}
