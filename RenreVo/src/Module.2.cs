/*
 * Static helpers that work on native records by reading and writing fields at fixed byte offsets
 * from a pointer, or by forwarding to other Module functions. Addresses are cast to uint and
 * stored pointers are read as int, so every offset assumes 32-bit pointers. haa writes the 16-bit
 * existence code at offset 136, and haf and hau read it back. The settings-file setters share a
 * flag byte at offset 32. The vector helpers treat the words at offsets 4 and 8 as the start and
 * end of a buffer of 8-byte elements. The synchronizer variants return fixed answers and pass the
 * words at offsets 56 and 64 to their sanity checks.
 */
using System.Runtime.InteropServices;
using System;
using RenreVo;
using Raltenex;
using Raltenex.LifeBalance;
using Raltenex.Palm.UserManager;
using BradeRo;
using LBWindowsPlatform;
using std;

internal unsafe partial class Module
{
	/// <summary>
	/// The first int of newName is taken as the IntPtr form of a GCHandle. The handle is freed and
	/// the slot is zeroed. The slot must hold a live handle, because converting a zero IntPtr or
	/// freeing a handle twice throws.
	/// </summary>
	public static void gzh(PlaceMonitor* self, PlaceRecord* place, LBWindowsPlatform.String* @newName)
	{
		GCHandle handle;
		IntPtr pointer;
		pointer = default(IntPtr);
		pointer = new IntPtr(*((int*)@newName));
		handle = ((GCHandle)(pointer));
		GCHandle handle_local = handle;
		// Zeroing the slot after Free leaves no stale handle value behind for a later call to
		// convert and free again.
		handle_local.Free();
		*((int*)@newName) = 0;
	}
	public static void gzi(PlaceMonitor* self, PlaceRecord* place)
	{
	}
	public static void gzj(PlaceMonitor* self, PlaceID oldPlace, PlaceID replacement)
	{
	}
	public static void gzk(PlaceMonitor* self, PlaceID oldPlace, PlaceID replacement)
	{
	}
	/// <summary>
	/// gzm and gzn have the same body. Each reads the record pointer stored at offset 4 of place
	/// and hands it to ReleaseReference only when it is non-null.
	/// </summary>
	public static void gzl(PlaceMonitor* self, Place* place)
	{
		PlaceRecord* record = ((PlaceRecord*)(*((int*)(((uint)place) + 4))));
		if ((record != null))
		{
			Module.ReleaseReference(((RefcountedObject*)(record)));
		}
	}
	public static void gzm(PlaceMonitor* self, Place* place)
	{
		PlaceRecord* record = ((PlaceRecord*)(*((int*)(((uint)place) + 4))));
		if ((record != null))
		{
			ReleaseReference(((RefcountedObject*)(record)));
		}
	}
	public static void gzn(PlaceMonitor* self, Place* place)
	{
		PlaceRecord* record = ((PlaceRecord*)(*((int*)(((uint)place) + 4))));
		if ((record != null))
		{
			ReleaseReference(((RefcountedObject*)(record)));
		}
	}
	/// <summary>
	/// Codes 0, 1, 2 and 4 are stored unchanged. Code 3 and any unlisted value store 1, so
	/// haa(self, 3) followed by haf(self) returns 1.
	/// </summary>
	public static void haa(PlaceRecordBase* self, int existence)
	{
		switch (existence)
		{
		    case 0:
		    {
		        *((ushort*)(((uint)self) + 136)) = ((ushort)(0));
		        break;
		    }
		    case 1:
		    {
		        *((ushort*)(((uint)self) + 136)) = ((ushort)(1));
		        break;
		    }
		    case 2:
		    {
		        *((ushort*)(((uint)self) + 136)) = ((ushort)(2));
		        break;
		    }
		    case 3:
		    {
		        *((ushort*)(((uint)self) + 136)) = ((ushort)(1));
		        break;
		    }
		    case 4:
		    {
		        *((ushort*)(((uint)self) + 136)) = ((ushort)(4));
		        break;
		    }
		    default:
		    {
		        *((ushort*)(((uint)self) + 136)) = ((ushort)(1));
		        break;
		    }
		}
	}
	/// <summary>
	/// Stored values 1, 2 and 4 come back unchanged, and anything else, including 0, returns 0.
	/// </summary>
	public static int haf(PlaceRecordBase* self)
	{
		ushort existence = *((ushort*)(((uint)self) + 136));
		if ((existence == 1))
		{
			return 1;
		}
		else
		{
			if ((existence == 2))
			{
				return 2;
			}
			else
			{
				return ((existence == 4) ? 4 : 0);
			}
		}
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hap(PlaceRecordBase* self, Time when)
	{
		// The Hours field at offset 88 is passed by address to fvp together with when, and its
		// answer is returned unchanged.
		return fvp(((Hours*)(((uint)self) + 88)), when);
	}
	/// <summary>
	/// The result combines a low code with one bit chosen from the existence field. Example: with
	/// the int at offset 132 equal to 5, lastSync 7 and existence 2, the low code is 2 and bit 16
	/// is added, giving 18.
	/// </summary>
	public static ushort hau(PlaceRecordBase* self, uint lastSync)
	{
		ushort syncFlags;
		// The stored int is compared as unsigned, so a negative stored value counts as larger than
		// any lastSync and yields 1.
		if ((((uint)(*((int*)(((uint)self) + 132)))) <= lastSync))
		{
			syncFlags = ((ushort)(2));
		}
		else
		{
			syncFlags = ((ushort)(1));
		}
		ushort result = syncFlags;
		ushort existence = *((ushort*)(((uint)self) + 136));
		// Bit 1 wins over bit 2. Existence values 0 and 4 match neither bit and add 4, so 4 with a
		// low code of 1 gives 5.
		if ((((ushort)(existence & 1)) != 0))
		{
			result = ((ushort)(((uint)result) | 8));
		}
		else
		{
			if ((((ushort)(existence & 2)) != 0))
			{
				result = ((ushort)(((uint)result) | 16));
			}
			else
			{
				result = ((ushort)(((uint)result) | 4));
			}
		}
		return result;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hav(PlaceRecordBase* self)
	{
		return false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool haw(PlaceRecordBase* self)
	{
		return false;
	}
	public static void hbe(PlaceRecordBase.IncludedPlaceMemento* self)
	{
		// Passes the int at offset 12 and the address of the field at offset 16 to hao.
		hao(*((int*)(((uint)self) + 12)), ((std.nr*)(((uint)self) + 16)));
	}
	/// <summary>
	/// Builds a bidirectional tag so the range goes through the tag-taking overload hbr. hbq does
	/// the same for const iterators through hbs, and hgy does the same through hha.
	/// </summary>
	public static void hbp(std.ab.iterator _First, std.ab.iterator _Last, uint* _Off)
	{
		std.bidirectional_iterator_tag tag = default(std.bidirectional_iterator_tag);
		hbr(_First, _Last, _Off, tag);
	}
	public static void hbq(std.ab.const_iterator _First, std.ab.const_iterator _Last, uint* _Off)
	{
		std.bidirectional_iterator_tag tag = default(std.bidirectional_iterator_tag);
		hbs(_First, _Last, _Off, tag);
	}
	public static void hbv(LBConduitSettingsFile* self, BradeRo.FileSystemAlias* alias)
	{
		// hbv and hbw both set the byte at offset 32 to 1 after storing their value, so a change
		// to either the alias or the encoding sets the same flag.
		dxo(((BradeRo.FileSystemAlias*)(((uint)self) + 28)), alias);
		*((sbyte*)(((uint)self) + 32)) = 1;
	}
	public static void hbw(LBConduitSettingsFile* self, int encoding)
	{
		*((int*)(((uint)self) + 36)) = encoding;
		*((sbyte*)(((uint)self) + 32)) = 1;
	}
	public static BradeRo.FileSystemAlias* hbx(LBConduitSettingsFile* self)
	{
		// Returns the address of the embedded alias rather than a copy, so the pointer is valid
		// only while self lives.
		return ((BradeRo.FileSystemAlias*)(((uint)self) + 28));
	}
	public static int hby(LBConduitSettingsFile* self)
	{
		return *((int*)(((uint)self) + 36));
	}
	public static std.j* hbz(std.j* self, sbyte* _Ptr)
	{
		uint count;
		// _Ptr must be null-terminated. The length passed to drr excludes the terminator.
		count = strlen(_Ptr);
		return drr(self, _Ptr, count);
	}
	public static void hcb(Raltenex.Palm.UserManager.DynamicLibrary* self)
	{
		// The module handle is read from the first word of self. hcg does the same for its own
		// type.
		FreeLibrary(((HINSTANCE__*)(*((int*)self))));
	}
	public static void hcg(Raltenex.Palm.UserManager.LocalConduitManager* self)
	{
		FreeLibrary(((HINSTANCE__*)(*((int*)self))));
	}
	/// <summary>
	/// hdw, hhg and hih likewise pass self, viewed as its Synchronizer base, to hey.
	/// </summary>
	public static void hcw(Raltenex.LifeBalance.AppointmentSynchronizer* self)
	{
		hey(((Raltenex.Synchronizer*)(self)));
	}
	/// <summary>
	/// The id-mapping methods of these synchronizers ignore id and return 0. The bool queries
	/// return constants that don't depend on the instance.
	/// </summary>
	public static ulong hda(Raltenex.LifeBalance.AppointmentSynchronizer* self, ulong id)
	{
		return ((ulong)(0));
	}
	public static ulong hdb(Raltenex.LifeBalance.AppointmentSynchronizer* self, ulong id)
	{
		return ((ulong)(0));
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hdf(Raltenex.LifeBalance.AppointmentSynchronizer* self)
	{
		return false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hdg(Raltenex.LifeBalance.AppointmentSynchronizer* self)
	{
		return false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hdh(Raltenex.LifeBalance.AppointmentSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hdi(Raltenex.LifeBalance.AppointmentSynchronizer* self)
	{
		return false;
	}
	public static void hdp(Raltenex.LifeBalance.AppointmentSynchronizer* self, SanityChecker* checker)
	{
		// The word at offset 56 is checked before the word at offset 64. hep, hhz and hja follow
		// the same order with gvm and ggq.
		foi(*((int*)(((uint)self) + 56)), checker);
		foi(*((int*)(((uint)self) + 64)), checker);
	}
	public static void hdw(Raltenex.LifeBalance.PlaceSynchronizer* self)
	{
		hey(((Raltenex.Synchronizer*)(self)));
	}
	public static ulong hea(Raltenex.LifeBalance.PlaceSynchronizer* self, ulong id)
	{
		return ((ulong)(0));
	}
	public static ulong heb(Raltenex.LifeBalance.PlaceSynchronizer* self, ulong id)
	{
		return ((ulong)(0));
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hef(Raltenex.LifeBalance.PlaceSynchronizer* self)
	{
		return false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool heg(Raltenex.LifeBalance.PlaceSynchronizer* self)
	{
		return false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool heh(Raltenex.LifeBalance.PlaceSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hei(Raltenex.LifeBalance.PlaceSynchronizer* self)
	{
		return false;
	}
	public static void hep(Raltenex.LifeBalance.PlaceSynchronizer* self, SanityChecker* checker)
	{
		gvm(*((int*)(((uint)self) + 56)), checker);
		gvm(*((int*)(((uint)self) + 64)), checker);
	}
	public static void hfk(Raltenex.Synchronizer* self)
	{
	}
	public static void hfr(std.vy* self)
	{
		// The buffer is deleted only when the start word is non-null. All three words are then
		// zeroed, so hfv reports 0 afterwards.
		uint start = ((uint)(*((int*)(((uint)self) + 4))));
		if ((start != 0))
		{
			delete(((void*)(start)));
		}
		*((int*)(((uint)self) + 4)) = 0;
		*((int*)(((uint)self) + 8)) = 0;
		*((int*)(((uint)self) + 12)) = 0;
	}
	public static uint hfv(std.vy* self)
	{
		uint start;
		start = ((uint)(*((int*)(((uint)self) + 4))));
		uint count;
		if ((start == 0))
		{
			count = 0;
		}
		else
		{
			// Byte distance divided by 8 gives the element count. With start 0x1000 and end 0x1018
			// the count is 24 >> 3 = 3.
			count = ((uint)(((*((int*)(((uint)self) + 8))) - ((int)start)) >> 3));
		}
		return count;
	}
	public static ulong* hfx(std.vy* self, ulong* _Ptr, uint _Count, ulong* _Val)
	{
		std._Scalar_ptr_iterator_tag tag;
		tag = default(std._Scalar_ptr_iterator_tag);
		hhb(_Ptr, _Count, _Val, ((std.wa*)(self)), tag);
		// The returned pointer is one past the last filled element. With _Ptr 0x2000 and _Count 3
		// it is 0x2018.
		return (((ulong*)(((uint)(_Count * 8)) + ((uint)_Ptr))));
	}
	/// <summary>
	/// Frees a subtree whose leaves end in nil nodes. Right children are freed by recursion and
	/// left children by the loop, so recursion depth grows only with right links. The nil node
	/// itself is never deleted. hgq is the same for another node type.
	/// </summary>
	public static void hgi(std.vz* self, std.wb._Node* _Rootnode)
	{
		std.wb._Node* _Pnode;
		_Pnode = _Rootnode;
		if ((_Rootnode->_Isnil == 0))
		{
			do
			{
				hgi(self, _Rootnode->_Right);
				// The left child is read before delete because the node's memory can't be touched
				// afterwards.
				_Rootnode = _Rootnode->_Left;
				delete(((void*)(_Pnode)));
				_Pnode = _Rootnode;
			}while ((_Rootnode->_Isnil == 0));
		}
	}
	public static void hgq(std.vx* self, std.wg._Node* _Rootnode)
	{
		std.wg._Node* _Pnode;
		_Pnode = _Rootnode;
		if ((_Rootnode->_Isnil == 0))
		{
			do
			{
				hgq(self, _Rootnode->_Right);
				_Rootnode = _Rootnode->_Left;
				delete(((void*)(_Pnode)));
				_Pnode = _Rootnode;
			}while ((_Rootnode->_Isnil == 0));
		}
	}
	public static void hgy(std.vz.iterator _First, std.vz.iterator _Last, uint* _Off)
	{
		std.bidirectional_iterator_tag tag = default(std.bidirectional_iterator_tag);
		hha(_First, _Last, _Off, tag);
	}
	public static ulong* hgz(std.vy* self, ulong* _First, ulong* _Last, ulong* _Ptr)
	{
		std._Scalar_ptr_iterator_tag tag;
		tag = default(std._Scalar_ptr_iterator_tag);
		return (hhd(_First, _Last, _Ptr, ((std.wa*)(self)), tag));
	}
	public static void hhb(ulong* _First, uint _Count, ulong* _Val, std.wa* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004)
	{
		ulong* _Ptr;
		uint _Num;
		_Ptr = _First;
		// The guard matters because the do-while body runs before its test. A zero _Count would
		// otherwise write one element and wrap _Num to the uint maximum.
		if ((0u < _Count))
		{
			_Num = _Count;
			do
			{
				*((long*)_Ptr) = *((long*)_Val);
				_Ptr = ((ulong*)(((uint)_Ptr) + 8));
				_Num--;
			}while ((_Num > 0u));
		}
	}
	public static ulong* hhc(ulong* _First, ulong* _Last, ulong* _Dest, std._Scalar_ptr_iterator_tag __unnamed003)
	{
		uint count;
		// The byte distance is rounded down to whole 8-byte elements. The range [_First, _Last) is
		// moved so that it ends at _Dest, and memmove handles any overlap. With _First 0x100,
		// _Last 0x118 and _Dest 0x300, it copies to 0x2E8 and returns 0x2E8.
		count = ((uint)(((((uint)_Last) - ((uint)_First)) >> 3) * 8));
		return (((ulong*)(memmove(((void*)((((uint)_Dest) - count))), ((void*)(_First)), count))));
	}
	public static ulong* hhd(ulong* _First, ulong* _Last, ulong* _Dest, std.wa* __unnamed003, std._Scalar_ptr_iterator_tag __unnamed004)
	{
		uint count;
		count = ((uint)(((((uint)_Last) - ((uint)_First)) >> 3) * 8));
		// This variant copies forward to _Dest and returns the end of the copied block. The same
		// example returns 0x318.
		return (((ulong*)(((uint)((memmove(((void*)(_Dest)), ((void*)(_First)), count)))) + count)));
	}
	public static void hhg(Raltenex.LifeBalance.WishDataSynchronizer* self)
	{
		hey(((Raltenex.Synchronizer*)(self)));
	}
	public static void hhj(Raltenex.LifeBalance.WishDataSynchronizer* self)
	{
	}
	public static ulong hhk(Raltenex.LifeBalance.WishDataSynchronizer* self, ulong id)
	{
		return ((ulong)(0));
	}
	public static ulong hhl(Raltenex.LifeBalance.WishDataSynchronizer* self, ulong id)
	{
		return ((ulong)(0));
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hhp(Raltenex.LifeBalance.WishDataSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hhq(Raltenex.LifeBalance.WishDataSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hhr(Raltenex.LifeBalance.WishDataSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hhs(Raltenex.LifeBalance.WishDataSynchronizer* self)
	{
		return true;
	}
	public static void hhz(Raltenex.LifeBalance.WishDataSynchronizer* self, SanityChecker* checker)
	{
		ggq(*((int*)(((uint)self) + 56)), checker);
		ggq(*((int*)(((uint)self) + 64)), checker);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hie(double first, double second)
	{
		double abs;
		abs = (first - second);
		if ((abs < 0d))
		{
			abs = (-abs);
		}
		int differs;
		// Returns true only when the absolute difference exceeds 0.001953125. For example, 1.0
		// against 1.001 gives false, and 1.0 against 1.003 gives true.
		if ((abs > 0.001953125))
		{
			differs = 1;
		}
		else
		{
			differs = 0;
		}
		return (differs != 0);
	}
	public static void hih(Raltenex.LifeBalance.WishLocationSynchronizer* self)
	{
		hey(((Raltenex.Synchronizer*)(self)));
	}
	public static void hik(Raltenex.LifeBalance.WishLocationSynchronizer* self)
	{
	}
	/// <summary>
	/// hiq, hir, his and hit return true for any instance. The id-taking methods of this type have
	/// empty bodies.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hiq(Raltenex.LifeBalance.WishLocationSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hir(Raltenex.LifeBalance.WishLocationSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool his(Raltenex.LifeBalance.WishLocationSynchronizer* self)
	{
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool hit(Raltenex.LifeBalance.WishLocationSynchronizer* self)
	{
		return true;
	}
	public static void hiu(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
	public static void hiv(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
	public static void hiw(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
	public static void hix(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
	public static void hiy(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
	public static void hiz(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
	public static void hja(Raltenex.LifeBalance.WishLocationSynchronizer* self, SanityChecker* checker)
	{
		ggq(*((int*)(((uint)self) + 56)), checker);
		ggq(*((int*)(((uint)self) + 64)), checker);
	}
	public static void hjb(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
	public static void hjc(Raltenex.LifeBalance.WishLocationSynchronizer* self, ulong id)
	{
	}
}
