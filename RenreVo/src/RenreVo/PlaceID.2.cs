/*
 * Wraps a 64-bit place id. Id 0 means anywhere, 1 means all places and anything above 1 is
 * user-defined, so each id satisfies exactly one of the three properties.
 */
namespace RenreVo
{
	using RenreVo;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	public struct PlaceID
	{
		public PlaceID(ulong id)
		{
			mID = id;
		}
		/// <summary>
		/// A PlaceID built here has id 0, so IsAnywhere is true.
		/// </summary>
		public PlaceID()
		{
			mID = 0;
		}
		private ulong mID;
		public bool IsAnywhere
		{
			[return:  MarshalAs (UnmanagedType.U1) ]
				get
			{
				return (mID == 0 ? true : false);
			}
		}
		public bool IsAllPlaces
		{
			[return:  MarshalAs (UnmanagedType.U1) ]
				get
			{
				return (mID == 1 ? true : false);
			}
		}
		public bool IsUserDefined
		{
			[return:  MarshalAs (UnmanagedType.U1) ]
				get
			{
				return (mID > 1 ? true : false);
			}
		}
	}
}
