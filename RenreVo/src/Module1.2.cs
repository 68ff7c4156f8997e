/*
 * Low-level helpers that reach native structures through fixed byte offsets in a 32-bit layout,
 * where pointers and GCHandle values are stored as 4-byte ints. Growable buffers keep a start word
 * at offset 4 and an end word at offset 8, and packets and RPC bodies use the same layout. The
 * WriteArgument family fills an RPC body as flag, size, value and padding, and SendPacket pushes
 * packet bytes over the simulator's socket. License codes are read from and written to text built
 * from a fixed four-letter prefix, a decimal number and a seven-letter base-26 field. The static
 * counter eel is shared so that nested pauses stop and resume the simulator only once.
 */
using Raltenex.Debugging;
using Raltenex.LifeBalance;
using Raltenex.PalmSimulator;
using Raltenex.Profiler;
using Raltenex.SQLite;
using LBWindowsPlatform;
using LlamaPlatform;
using System.Diagnostics;
using System.Runtime.InteropServices;
using std;

internal partial class Module1
{
	/// <summary>
	/// Copies a range of 4-byte pointer slots to destination and returns the slot just past the
	/// last one written. The count is the byte distance shifted right by 2, so first=0x100 and
	/// last=0x10C gives 3 slots, 12 bytes, and a return of destination+12. memmove_s copes with
	/// overlapping ranges, and an empty range copies nothing but still returns destination.
	/// </summary>
	internal static unsafe Channel.BroadcastIterator** CopyRangeForward(SequenceContainer* container, Channel.BroadcastIterator** first, Channel.BroadcastIterator** last, Channel.BroadcastIterator** destination)
	{
		uint count = (uint)(int)(((byte*)last - (byte*)first) >> 2);
		int byteCount = (int)count * 4;
		byte* end = (byte*)destination + byteCount;
		if (count > 0u)
		{
			memmove_s((void*)destination, (uint)byteCount, (void*)first, (uint)byteCount);
		}
		return (Channel.BroadcastIterator**)end;
	}

	/// <summary>
	/// Backward form of CopyRangeForward: destination marks the end of the target range. The block
	/// is placed at destination minus the byte count and that start is returned, so 3 slots ending
	/// at 0x200 land at 0x1F4.
	/// </summary>
	internal static unsafe Channel.BroadcastIterator** CopyRangeBackward(Channel.BroadcastIterator** first, Channel.BroadcastIterator** last, Channel.BroadcastIterator** destination)
	{
		int count = (int)(((byte*)last - (byte*)first) >> 2);
		int num = count * 4;
		Channel.BroadcastIterator** basePtr = (Channel.BroadcastIterator**)((byte*)destination - num);
		if ((count > 0))
		{
			memmove_s((void*)basePtr, (uint)num, (void*)first, (uint)num);
		}
		return basePtr;
	}

	/// <summary>
	/// Adds length to the running total at offset 4, so repeated calls with 3 and 5 raise it by 8.
	/// </summary>
	internal static unsafe void AddSize(DataSizeCalculator* calculator, byte* input, uint length)
	{
		*(int*)((byte*)calculator + 4) = *(int*)((byte*)calculator + 4) + (int)length;
		return;
	}

	/// <summary>
	/// The stream's write position is the int at offset 20. SetPosition and ResetStream change the
	/// same word.
	/// </summary>
	internal static unsafe uint GetPosition(VectorOutputStream* stream)
	{
		return (uint)*(int*)((byte*)stream + 20);
	}

	internal static unsafe void SetPosition(VectorOutputStream* stream, uint position)
	{
		*(int*)((byte*)stream + 20) = (int)position;
		return;
	}

	/// <summary>
	/// Passes the storage embedded at offset 4 to kej, then zeroes the position so the next write
	/// starts at the beginning.
	/// </summary>
	internal static unsafe void ResetStream(VectorOutputStream* stream)
	{
		kej((ContiguousStorage*)((byte*)stream + 4));
		*(int*)((byte*)stream + 20) = 0;
		return;
	}

	/// <summary>
	/// Allocates a GCHandle with no target and stores its value in the slot's first word.
	/// SetHandleText and FreePinnedText later rebuild the handle from that word, so the slot must
	/// not be copied or overwritten while the handle is alive.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe HandleSlot* AllocateHandle(HandleSlot* slot)
	{
		System.IntPtr handle = (System.IntPtr)GCHandle.Alloc(null);
		*(int*)slot = (int)handle.ToPointer();
		return slot;
	}

	/// <summary>
	/// Rebuilds the handle from the slot's first word and points it at text, so the slot must
	/// already hold a handle from AllocateHandle.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe HandleSlot* SetHandleText(HandleSlot* slot, string text)
	{
		GCHandle handle = (GCHandle)new System.IntPtr(*(int*)slot);
		handle.Target = text;
		return slot;
	}

	/// <summary>
	/// Builds a range that records the storage as its owner and the storage's end pointer (offset
	/// 8) as its position. The range is zeroed first, and the invalid-parameter handler runs if the
	/// begin word at offset 4 lies past the end.
	/// </summary>
	internal static unsafe ViewRange* CreateViewRange(ContiguousStorage* storage, ViewRange* range)
	{
		byte* last = (byte*)*(int*)((byte*)storage + 8);
		*(int*)range = 0;
		if ((uint)*(int*)((byte*)storage + 4) > (uint)last)
		{
			_invalid_parameter_noinfo();
		}
		*(int*)range = (int)storage;
		*(int*)((byte*)range + 4) = (int)last;
		return range;
	}

	/// <summary>
	/// Byte version of CopyRangeForward. It copies last-first bytes with memmove_s and returns
	/// destination plus that count.
	/// </summary>
	internal static unsafe byte* CopyBytesForward(ContiguousStorage* storage, byte* first, byte* last, byte* destination)
	{
		uint num = (uint)(int)(last - first);
		byte* end = destination + (int)num;
		if ((num > 0))
		{
			memmove_s((void*)destination, num, (void*)first, num);
		}
		return end;
	}

	/// <summary>
	/// Copies the bytes so that they end at destination and returns the start of the copied block.
	/// For example, 5 bytes ending at 0x50 are written from 0x4B.
	/// </summary>
	internal static unsafe byte* CopyBytesBackward(byte* first, byte* last, byte* destination)
	{
		int num = (int)(last - first);
		byte* basePtr = destination - num;
		if ((num > 0))
		{
			memmove_s((void*)basePtr, (uint)num, (void*)first, (uint)num);
		}
		return basePtr;
	}

	/// <summary>
	/// Passes the block embedded at offset 48 to mqe and returns the resulting text pointer.
	/// AssignErrorCode copies that same block.
	/// </summary>
	internal static unsafe sbyte* GetErrorMessage(ErrorCodeException* exception)
	{
		return mqe((MovableBlock*)((byte*)exception + 48));
	}

	/// <summary>
	/// Copies every error field from other into target. The incoming code at offset 12 goes to mvj
	/// before the outgoing code goes to mvk, so with target equal to other mvj sees the code before
	/// mvk does. A zero code skips its call. The message is copied by pointing target's own handle
	/// at other's string, so each object keeps its own handle. The blocks at 20 and 48 go through
	/// mqo, and the words at 80 to 88 are copied as plain ints.
	/// </summary>
	internal static unsafe ErrorCodeException* AssignErrorCode(ErrorCodeException* target, ErrorCodeException* other)
	{
		uint otherCode = (uint)*(int*)((byte*)other + 12);
		if (otherCode != 0u)
		{
			mvj(otherCode);
		}
		uint currentCode = (uint)*(int*)((byte*)target + 12);
		if (currentCode != 0u)
		{
			mvk(currentCode);
		}
		*(int*)((byte*)target + 12) = *(int*)((byte*)other + 12);
		GCHandle otherHandle = (GCHandle)new System.IntPtr(*(int*)((byte*)other + 16));
		string message = (string)otherHandle.Target;
		GCHandle targetHandle = (GCHandle)new System.IntPtr(*(int*)((byte*)target + 16));
		targetHandle.Target = message;
		mqo((MovableBlock*)((byte*)target + 20), (MovableBlock*)((byte*)other + 20));
		mqo((MovableBlock*)((byte*)target + 48), (MovableBlock*)((byte*)other + 48));
		*(int*)((byte*)target + 80) = *(int*)((byte*)other + 80);
		*(int*)((byte*)target + 84) = *(int*)((byte*)other + 84);
		*(int*)((byte*)target + 88) = *(int*)((byte*)other + 88);
		return target;
	}

	/// <summary>
	/// Each LoadDefault method sets one static field to the generic or the system error category,
	/// so it must run before code that reads that field.
	/// </summary>
	internal static unsafe void LoadDefaultEaw()
	{
		eaw = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEau()
	{
		eau = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEas()
	{
		eas = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEba()
	{
		eba = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEay()
	{
		eay = GetGenericCategory();
		return;
	}

	/// <summary>
	/// Frees the handle held in the first word and zeroes that word. The zero marks the slot as
	/// empty, so no other code turns a freed handle back into a GCHandle.
	/// </summary>
	internal static unsafe void FreePinnedText(MutableString* text)
	{
		GCHandle handle = (GCHandle)new System.IntPtr(*(int*)text);
		handle.Free();
		*(int*)text = 0;
		return;
	}

	/// <summary>
	/// Adds one to the counter at offset 4.
	/// </summary>
	internal static unsafe void IncrementCounter(FileNameGenerator* generator)
	{
		*(int*)((byte*)generator + 4) = *(int*)((byte*)generator + 4) + 1;
		return;
	}

	/// <summary>
	/// Both arguments hold GCHandle values in their first word. The comparison is case-sensitive
	/// and culture-aware, covering at most length characters of text from position against other
	/// from its first character. It returns a negative value, zero or a positive value.
	/// </summary>
	internal static unsafe int CompareSubstring(String* text, uint position, uint length, String* other)
	{
		GCHandle otherHandle = (GCHandle)new System.IntPtr(*(int*)other);
		string otherText = (string)otherHandle.Target;
		GCHandle textHandle = (GCHandle)new System.IntPtr(*(int*)text);
		return string.Compare((string)textHandle.Target, (int)position, otherText, 0, (int)length, false);
	}

	internal static unsafe void LoadDefaultEbt()
	{
		ebt = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEbr()
	{
		ebr = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEbn()
	{
		ebn = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEbz()
	{
		ebz = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEbv()
	{
		ebv = GetGenericCategory();
		return;
	}

	/// <summary>
	/// Zeroes the int at offset 0 and the 8-byte value at offset 8, leaving all other bytes as they
	/// were.
	/// </summary>
	internal static unsafe ProfileData* ResetProfileData(ProfileData* data)
	{
		*(int*)data = 0;
		*(long*)((byte*)data + 8) = 0L;
		return data;
	}

	internal static unsafe void LoadDefaultEcs()
	{
		ecs = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEcq()
	{
		ecq = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEco()
	{
		eco = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEcw()
	{
		ecw = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEcu()
	{
		ecu = GetGenericCategory();
		return;
	}

	/// <summary>
	/// Sets the flag byte at offset 20 before calling kgt, so kgt sees the flag already raised.
	/// Returns the file specification embedded at offset 24, which the saver owns.
	/// </summary>
	internal static unsafe FileSpecification* GetFileSpecification(SaveFileSafely* saver)
	{
		*(sbyte*)((byte*)saver + 20) = 1;
		kgt(saver);
		return (FileSpecification*)((byte*)saver + 24);
	}

	/// <summary>
	/// Reads a license code into two ints: the decimal number goes to offset 0 and the base-26
	/// letter value goes to offset 4. Lowercase letters are uppercased. The first four letters must
	/// match the prefix packed in i, top byte first, and any mismatch zeroes both fields and
	/// returns. Other characters, such as hyphens, are skipped, and digits count wherever they
	/// appear. An empty string yields 0 and 0.
	/// </summary>
	internal static unsafe void ParseLicenseCode(LicenseFieldsA* fields, sbyte* licenseCode)
	{
		int i = (int)1279416137;
		int j = 0;
		int k = 0;
		byte b = (byte)*licenseCode;
		if ((b != 0))
		{
			while (true)
			{
				// Adding 159 in byte arithmetic maps 'a'..'z' (97..122) onto 0..25, so this test
				// accepts only lowercase letters, which then become uppercase.
				if ((byte)(((uint)(sbyte)b + (uint)159)) <= 25)
				{
					b = (byte)((byte)b - 32);
				}
				// Adding 191 maps 'A'..'Z' onto 0..25 in the same way, and adding 208 below maps
				// '0'..'9' onto 0..9.
				if ((byte)(((uint)(sbyte)b + (uint)191)) <= 25)
				{
					if ((i != 0))
					{
						if ((int)(i >> (int)24) != (int)b)
						{
							*(int*)fields = 0;
							*(int*)((byte*)fields + 4) = 0;
							return;
						}
						// Shifting left by 8 brings up the next prefix byte. After four matched
						// letters i becomes 0, and later letters fall to the base-26 branch.
						i = i << (int)8;
					}
					else
					{
						// Accumulates base 26 with 'A' as 0, so the letters "BB" give 1*26+1 = 27.
						j = (int)b + j * 26 - 65;
					}
				}
				else if ((byte)(((uint)(sbyte)b + (uint)208)) <= 9)
				{
					k = (int)b + k * 10 - 48;
				}
				licenseCode++;
				if ((*licenseCode == 0))
				{
					break;
				}
				b = (byte)*licenseCode;
			}
		}
		*(int*)fields = k;
		*(int*)((byte*)fields + 4) = j;
		return;
	}

	/// <summary>
	/// Writes the code backwards from bufferEnd and returns a pointer to its first character. A
	/// zero number yields only the terminator, which reads as an empty string. Otherwise the text
	/// is prefix, hyphen, number, hyphen and seven letters. For example, number 123 with letters 27
	/// ends in "-123-AAAAABB". At most 24 bytes are used: 1 terminator, 7 letters, 2 hyphens, 10
	/// digits and a 4-letter prefix.
	/// </summary>
	internal static unsafe sbyte* FormatLicenseCode(LicenseFieldsA* fields, sbyte* bufferEnd)
	{
		sbyte* @char = bufferEnd - 1;
		*@char = 0;
		uint num = (uint)*(int*)fields;
		if ((num != 0))
		{
			uint letters = (uint)*(int*)((byte*)fields + 4);
			// Seven base-26 letters cover every uint, since 26^7 is larger than 2^32. The lowest
			// letter is written rightmost.
			for (int index = 0; index < 7; index++)
			{
				@char = @char - 1;
				*@char = (sbyte)(letters % 26u + 65u);
				letters = letters / 26u;
			}
			@char = @char - 1;
			*@char = 45;
			// A do-while loop writes at least one digit. It emits the digits least significant
			// first, so moving leftwards leaves them in normal order.
			do
			{
				@char = @char - 1;
				*@char = (sbyte)(num % 10u + 48u);
				num = num / 10u;
			}
			while (num != 0u);
			@char = @char - 1;
			*@char = 45;
			@char = @char - 1;
			*@char = 73;
			@char = @char - 1;
			*@char = 87;
			@char = @char - 1;
			*@char = 66;
			@char = @char - 1;
			*@char = 76;
		}
		return @char;
	}

	/// <summary>
	/// Same parser as the LicenseFieldsA overload, but with its own packed prefix constant. A code
	/// carrying the other prefix fails at the first differing letter and zeroes both fields.
	/// </summary>
	internal static unsafe void ParseLicenseCode(LicenseFieldsB* fields, sbyte* licenseCode)
	{
		int i = (int)1279411284;
		int j = 0;
		int k = 0;
		byte b = (byte)*licenseCode;
		if ((b != 0))
		{
			while (true)
			{
				if ((byte)(((uint)(sbyte)b + (uint)159)) <= 25)
				{
					b = (byte)((byte)b - 32);
				}
				if ((byte)(((uint)(sbyte)b + (uint)191)) <= 25)
				{
					if ((i != 0))
					{
						if ((int)(i >> (int)24) != (int)b)
						{
							*(int*)fields = 0;
							*(int*)((byte*)fields + 4) = 0;
							return;
						}
						i = i << (int)8;
					}
					else
					{
						j = (int)b + j * 26 - 65;
					}
				}
				else if ((byte)(((uint)(sbyte)b + (uint)208)) <= 9)
				{
					k = (int)b + k * 10 - 48;
				}
				licenseCode++;
				if ((*licenseCode == 0))
				{
					break;
				}
				b = (byte)*licenseCode;
			}
		}
		*(int*)fields = k;
		*(int*)((byte*)fields + 4) = j;
		return;
	}

	/// <summary>
	/// Same layout as the LicenseFieldsA formatter, with a different four-letter prefix written at
	/// the front. Its output reads back through the matching ParseLicenseCode.
	/// </summary>
	internal static unsafe sbyte* FormatLicenseCode(LicenseFieldsB* fields, sbyte* bufferEnd)
	{
		sbyte* @char = bufferEnd - 1;
		*@char = 0;
		uint num = (uint)*(int*)fields;
		if ((num != 0))
		{
			uint letters = (uint)*(int*)((byte*)fields + 4);
			for (int index = 0; index < 7; index++)
			{
				@char = @char - 1;
				*@char = (sbyte)(letters % 26u + 65u);
				letters = letters / 26u;
			}
			@char = @char - 1;
			*@char = 45;
			do
			{
				@char = @char - 1;
				*@char = (sbyte)(num % 10u + 48u);
				num = num / 10u;
			}
			while (num != 0u);
			@char = @char - 1;
			*@char = 45;
			@char = @char - 1;
			*@char = 84;
			@char = @char - 1;
			*@char = 68;
			@char = @char - 1;
			*@char = 66;
			@char = @char - 1;
			*@char = 76;
		}
		return @char;
	}

	internal static unsafe void ReleaseDebugDestination(WindowsDebugDestination* destination)
	{
		mtd((DebugDestination*)destination);
		return;
	}

	/// <summary>
	/// Zeroes the start, end and capacity words without freeing anything. It suits fresh memory
	/// only, because on a buffer that holds storage those pointers would be lost.
	/// </summary>
	internal static unsafe Buffer* ResetBuffer(Buffer* buffer)
	{
		*(int*)((byte*)buffer + 4) = 0;
		*(int*)((byte*)buffer + 8) = 0;
		*(int*)((byte*)buffer + 12) = 0;
		return buffer;
	}

	/// <summary>
	/// Passes size to kek with a zero fill argument. ReadRemoteData uses it to size a buffer before
	/// the simulator fills it.
	/// </summary>
	internal static unsafe void ReserveBuffer(Buffer* buffer, uint size)
	{
		kek((ContiguousStorage*)buffer, size, 0);
		return;
	}

	internal static unsafe Buffer* AppendInt(Buffer* buffer, int n)
	{
		return khh(buffer, (uint)n);
	}

	/// <summary>
	/// Returns the address of byte offset within the used range. A null start, or an offset that is
	/// not below end minus start, calls the invalid-parameter handler first; with 10 bytes used,
	/// offset 10 is rejected.
	/// </summary>
	internal static unsafe sbyte* GetBufferPointer(Buffer* buffer, uint offset)
	{
		uint start = (uint)*(int*)((byte*)buffer + 4);
		if (start == 0u || offset >= (uint)(*(int*)((byte*)buffer + 8) - (int)start))
		{
			_invalid_parameter_noinfo();
		}
		return (sbyte*)((int)offset + *(int*)((byte*)buffer + 4));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsOffsetValid(Buffer* buffer, uint offset)
	{
		return true;
	}

	/// <summary>
	/// Both ranges must name the same non-null owner in their first word, or the invalid-parameter
	/// handler runs. The result is the signed distance between their positions at offset 4, so
	/// 0x1010 against 0x1004 gives 12.
	/// </summary>
	internal static unsafe int CompareSpans(ViewRange* range, RangeBounds* other)
	{
		uint owner = (uint)*(int*)range;
		if (owner == 0u || (int)owner != *(int*)other)
		{
			_invalid_parameter_noinfo();
		}
		return *(int*)((byte*)range + 4) - *(int*)((byte*)other + 4);
	}

	internal static unsafe byte* CopyBytesAhead(ContiguousStorage* storage, byte* first, byte* last, byte* destination)
	{
		uint num = (uint)(int)(last - first);
		byte* end = destination + (int)num;
		if ((num > 0))
		{
			memmove_s((void*)destination, num, (void*)first, num);
		}
		return end;
	}

	internal static unsafe byte* CopyBytesAppend(byte* first, byte* last, byte* destination)
	{
		int num = (int)(last - first);
		byte* end = destination + num;
		if ((num > 0))
		{
			memmove_s((void*)destination, (uint)num, (void*)first, (uint)num);
		}
		return end;
	}

	/// <summary>
	/// The result is the end word minus the start word, so it counts bytes between offsets 4 and 8.
	/// A buffer with no storage reports 0.
	/// </summary>
	internal static unsafe uint GetRemainingCapacity(Buffer* buffer)
	{
		uint start = (uint)*(int*)((byte*)buffer + 4);
		int size = 0;
		if ((start != 0))
		{
			size = *(int*)((byte*)buffer + 8) - (int)start;
		}
		return (uint)size;
	}

	/// <summary>
	/// Frees the storage and zeroes all three words, so a second call finds null and frees nothing.
	/// </summary>
	internal static unsafe void ReleaseBuffer(Buffer* buffer)
	{
		int* start = (int*)((byte*)buffer + 4);
		uint storage = (uint)*start;
		if ((storage != 0))
		{
			delete(storage);
		}
		*start = 0;
		*(int*)((byte*)buffer + 8) = 0;
		*(int*)((byte*)buffer + 12) = 0;
		return;
	}

	/// <summary>
	/// Closes the socket stored in the first word, then calls WSACleanup. WSACleanup is paired with
	/// the WSAStartup that opened Winsock.
	/// </summary>
	internal static unsafe void DisconnectSimulator(PalmSimulator* simulator)
	{
		closesocket((uint)*(int*)simulator);
		WSACleanup();
		return;
	}

	/// <summary>
	/// Sends the packet's used bytes in one send call. A null or empty packet reaches the
	/// invalid-parameter handler before any data is sent. send returns -1 when it fails, and the
	/// code then throws a SocketException carrying the WSAGetLastError code.
	/// </summary>
	internal static unsafe void SendPacket(PalmSimulator* simulator, Packet* packet)
	{
		uint start = (uint)*(int*)((byte*)packet + 4);
		int length = 0;
		if ((start != 0))
		{
			length = *(int*)((byte*)packet + 8) - (int)start;
		}
		if (start == 0u || (uint)(*(int*)((byte*)packet + 8) - (int)start) == 0u)
		{
			_invalid_parameter_noinfo();
		}
		sbyte* data = (sbyte*)*(int*)((byte*)packet + 4);
		if (send((uint)*(int*)simulator, data, length, 0) == -1)
		{
			throw new System.Net.Sockets.SocketException(WSAGetLastError());
		}
		return;
	}

	internal static unsafe void ReleasePacket(Packet* packet)
	{
		int* start = (int*)((byte*)packet + 4);
		uint storage = (uint)*start;
		if ((storage != 0))
		{
			delete(storage);
		}
		*start = 0;
		*(int*)((byte*)packet + 8) = 0;
		*(int*)((byte*)packet + 12) = 0;
		return;
	}

	/// <summary>
	/// Same release pattern as ReleaseBuffer: RPC bodies share the buffer layout, so the storage at
	/// offset 4 is freed and the words are cleared.
	/// </summary>
	internal static unsafe void ReleaseRpcBody(RPCBody* body)
	{
		int* start = (int*)((byte*)body + 4);
		uint storage = (uint)*start;
		if ((storage != 0))
		{
			delete(storage);
		}
		*start = 0;
		*(int*)((byte*)body + 8) = 0;
		*(int*)((byte*)body + 12) = 0;
		return;
	}

	/// <summary>
	/// Sends each character of the zero-terminated text through kiu, passing the same value twice
	/// and 0 as the last argument. An empty string sends nothing.
	/// </summary>
	internal static unsafe void SendKeyText(PalmSimulator* simulator, sbyte* text)
	{
		sbyte* @char = text;
		sbyte num = (sbyte)*text;
		if ((num != 0))
		{
			do
			{
				ushort key = (ushort)num;
				kiu(simulator, key, key, 0);
				@char++;
				num = (sbyte)*@char;
			}
			while ((int)num != 0);
		}
		return;
	}

	/// <summary>
	/// Stores the simulator, the size and kjl's result for that size. The address at offset 8 is
	/// what FreeRemotePtr, ReadRemoteData and WriteRemoteData later pass on.
	/// </summary>
	internal static unsafe RemotePtr* InitializeRemotePtr(RemotePtr* remote, PalmSimulator* simulator, int size)
	{
		*(int*)remote = (int)simulator;
		*(int*)((byte*)remote + 4) = size;
		*(int*)((byte*)remote + 8) = (int)kjl(simulator, size);
		return remote;
	}

	internal static unsafe void FreeRemotePtr(RemotePtr* remote)
	{
		kjw((PalmSimulator*)*(int*)remote, (uint)*(int*)((byte*)remote + 8));
		return;
	}

	/// <summary>
	/// Reserves the stored size in the buffer before kjx copies data into it, so the buffer can
	/// take the whole remote block.
	/// </summary>
	internal static unsafe void ReadRemoteData(RemotePtr* remote, Buffer* buffer)
	{
		ReserveBuffer(buffer, (uint)*(int*)((byte*)remote + 4));
		kjx((PalmSimulator*)*(int*)remote, (uint)*(int*)((byte*)remote + 8), buffer);
		return;
	}

	internal static unsafe void WriteRemoteData(RemotePtr* remote, Buffer* buffer)
	{
		kjy((PalmSimulator*)*(int*)remote, (uint)*(int*)((byte*)remote + 8), buffer);
		return;
	}

	/// <summary>
	/// RPCBody starts with the buffer layout, so it is reset as a plain buffer.
	/// </summary>
	internal static unsafe RPCBody* ResetRpcBody(RPCBody* body)
	{
		ResetBuffer((Buffer*)body);
		return body;
	}

	/// <summary>
	/// Every argument is encoded as a by-reference flag byte, a size byte and the value. A 1-byte
	/// value also gets a zero pad byte, so passing 7 with byRef true appends 01 01 07 00 and keeps
	/// the body at an even length.
	/// </summary>
	internal static unsafe void WriteArgument(RPCBody* body, byte n, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		khh(khh(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)1), n), (byte)0);
		return;
	}

	/// <summary>
	/// Size byte 2, followed by the value written by the ushort overload of khh, so no padding is
	/// needed.
	/// </summary>
	internal static unsafe void WriteArgument(RPCBody* body, ushort n, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		khh(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)2), n);
		return;
	}

	internal static unsafe void WriteArgument(RPCBody* body, uint n, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		khh(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)4), n);
		return;
	}

	internal static unsafe void WriteArgument(RPCBody* body, sbyte n, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		khh(khh(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)1), n), (byte)0);
		return;
	}

	internal static unsafe void WriteArgument(RPCBody* body, short n, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		khh(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)2), n);
		return;
	}

	/// <summary>
	/// Goes through AppendInt, which passes the value on as a uint, after the flag byte and size
	/// byte 4.
	/// </summary>
	internal static unsafe void WriteArgument(RPCBody* body, int n, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		AppendInt(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)4), n);
		return;
	}

	/// <summary>
	/// Written with the by-reference flag always 0 and size 4.
	/// </summary>
	internal static unsafe void WriteRemotePointer(RPCBody* body, uint rptr)
	{
		khh(khh(khh((Buffer*)body, (byte)0), (byte)4), rptr);
		return;
	}

	/// <summary>
	/// A point is two shorts under one entry: flag 1 and size 4, covering x then y.
	/// </summary>
	internal static unsafe void WritePoint(RPCBody* body, short x, short y)
	{
		khh(khh(khh(khh((Buffer*)body, (byte)1), (byte)4), x), y);
		return;
	}

	/// <summary>
	/// The four shorts at offsets 0, 2, 4 and 6 of the rectangle go out in that order under flag 1
	/// and size 8.
	/// </summary>
	internal static unsafe void WriteRectangle(RPCBody* body, Rectangle* r)
	{
		khh(khh(khh(khh(khh(khh((Buffer*)body, (byte)1), (byte)8), *(short*)r), *(short*)((byte*)r + 2)), *(short*)((byte*)r + 4)), *(short*)((byte*)r + 6));
		return;
	}

	/// <summary>
	/// A bool travels as a 2-byte value of 0 or 1.
	/// </summary>
	internal static unsafe void WriteBool(RPCBody* body, [MarshalAs(UnmanagedType.U1)] bool n, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		khh(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)2), (ushort)(n ? 1 : 0));
		return;
	}

	/// <summary>
	/// num counts the terminator, so "abc" gives 4 and appends 01 04 'a' 'b' 'c' 00 with no
	/// padding. For "ab", num is 3, and a zero pad follows to restore an even length. The size byte
	/// keeps only the low 8 bits of num.
	/// </summary>
	internal static unsafe void WriteString(RPCBody* body, sbyte* text)
	{
		sbyte* @char = text;
		while ((*@char != 0))
		{
			@char++;
		}
		uint num = (uint)(int)(@char - text + 1);
		khh(khh((Buffer*)body, (byte)1), (byte)num);
		if ((num != 0))
		{
			uint len = 0;
			do
			{
				khh((Buffer*)body, (byte)(*(text + len)));
				len++;
			}
			while (len < num);
		}
		if ((num & 1) != 0)
		{
			khh((Buffer*)body, (byte)0);
		}
		return;
	}

	/// <summary>
	/// Writes the flag, the low byte of the buffer's length and then the buffer's bytes through
	/// khh. The length is read again after the append, and a zero pad byte is added when that
	/// length is odd.
	/// </summary>
	internal static unsafe void WriteBuffer(RPCBody* body, Buffer* buffer, [MarshalAs(UnmanagedType.U1)] bool byRef)
	{
		uint start = (uint)*(int*)((byte*)buffer + 4);
		int length = 0;
		if ((start != 0))
		{
			length = *(int*)((byte*)buffer + 8) - (int)start;
		}
		khh(khh(khh((Buffer*)body, (byte)(byRef ? 1 : 0)), (byte)length), buffer);
		uint currentStart = (uint)*(int*)((byte*)buffer + 4);
		int currentLength = 0;
		if ((currentStart != 0))
		{
			currentLength = *(int*)((byte*)buffer + 8) - (int)currentStart;
		}
		if ((currentLength & 1) != 0)
		{
			khh((Buffer*)body, (byte)0);
		}
		return;
	}

	/// <summary>
	/// Records the simulator in the pause object and raises the shared nesting counter eel. Only
	/// the outermost pause calls kio with int.MaxValue, so nested pauses leave the simulator as it
	/// is.
	/// </summary>
	internal static unsafe WithSimulatorPaused* BeginPause(WithSimulatorPaused* pause, PalmSimulator* simulator)
	{
		*(int*)pause = (int)simulator;
		if ((eel == 0))
		{
			kio(simulator, int.MaxValue);
		}
		eel = eel + 1;
		return pause;
	}

	/// <summary>
	/// Must pair with one BeginPause. Only when eel drops back to zero is kip called on this
	/// pause's simulator. If kjv then returns 2, the thread sleeps for 1000 ms before returning.
	/// </summary>
	internal static unsafe void EndPause(WithSimulatorPaused* pause)
	{
		eel = eel - 1;
		if ((eel == 0))
		{
			kip((PalmSimulator*)*(int*)pause);
			if (kjv((PalmSimulator*)*(int*)pause) == 2)
			{
				Sleep(1000u);
			}
		}
		return;
	}

	internal static unsafe void LoadDefaultEes()
	{
		ees = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEeq()
	{
		eeq = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEeo()
	{
		eeo = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEew()
	{
		eew = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEeu()
	{
		eeu = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEff()
	{
		eff = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfd()
	{
		efd = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfb()
	{
		efb = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfj()
	{
		efj = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfh()
	{
		efh = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfw()
	{
		efw = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfu()
	{
		efu = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfq()
	{
		efq = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEgc()
	{
		egc = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEfy()
	{
		efy = GetGenericCategory();
		return;
	}

	/// <summary>
	/// Passes the appointment to lka.
	/// </summary>
	internal static unsafe void NotifyAppointmentChanged(WithAppointmentChanges* changes, AppointmentRecord* appointment)
	{
		lka(appointment);
	}

	/// <summary>
	/// Pending changes are bit flags in the int at offset 16. Bits 1, 4, 8, 16 and 32 are only
	/// recorded, with no notice sent.
	/// </summary>
	internal static unsafe void SetPendingChange1(WithDelayedAppointmentChanges* changes, AppointmentRecord* appointment)
	{
		*(int*)((byte*)changes + 16) = *(int*)((byte*)changes + 16) | 1;
		return;
	}

	/// <summary>
	/// Bit 2 is the one flag that notifies at once through klu. Once it is set, further calls do
	/// nothing until the bit is cleared, so klu runs once per set.
	/// </summary>
	internal static unsafe void SetPendingChange2AndNotify(WithDelayedAppointmentChanges* changes, AppointmentRecord* appointment)
	{
		int flags = *(int*)((byte*)changes + 16);
		if ((flags & 2) == 0)
		{
			*(int*)((byte*)changes + 16) = flags | 2;
			klu((WithAppointmentChanges*)changes, appointment);
		}
		return;
	}

	internal static unsafe void SetPendingChange4(WithDelayedAppointmentChanges* changes, AppointmentRecord* appointment)
	{
		*(int*)((byte*)changes + 16) = *(int*)((byte*)changes + 16) | 4;
		return;
	}

	internal static unsafe void SetPendingChange8(WithDelayedAppointmentChanges* changes, AppointmentRecord* appointment)
	{
		*(int*)((byte*)changes + 16) = *(int*)((byte*)changes + 16) | 8;
		return;
	}

	internal static unsafe void SetPendingChange16(WithDelayedAppointmentChanges* changes, AppointmentRecord* appointment)
	{
		*(int*)((byte*)changes + 16) = *(int*)((byte*)changes + 16) | 16;
		return;
	}

	internal static unsafe void SetPendingChange32(WithDelayedAppointmentChanges* changes, AppointmentRecord* appointment)
	{
		*(int*)((byte*)changes + 16) = *(int*)((byte*)changes + 16) | 32;
		return;
	}

	internal static unsafe void LoadDefaultEhq()
	{
		ehq = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEho()
	{
		eho = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEhl()
	{
		ehl = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEhx()
	{
		ehx = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEhs()
	{
		ehs = GetGenericCategory();
		return;
	}

	/// <summary>
	/// The record keeps its context pointer at offset 60.
	/// </summary>
	internal static unsafe SQLiteContext* GetContext(SQLiteAppointmentRecord* record)
	{
		return (SQLiteContext*)*(int*)((byte*)record + 60);
	}

	/// <summary>
	/// The database is embedded in the context at offset 560, so it lives exactly as long as the
	/// context does.
	/// </summary>
	internal static unsafe Database* GetDatabase(SQLiteAppointmentRecord* record)
	{
		return (Database*)(*(int*)((byte*)record + 60) + 560);
	}

	/// <summary>
	/// kmv runs after the exception list is replaced, so it sees the new list.
	/// </summary>
	internal static unsafe void ApplyExceptions(SQLiteAppointmentRecord* record, ExceptionList* exceptions)
	{
		SetExceptions((AppointmentRecord*)record, exceptions);
		kmv(record);
		return;
	}

	/// <summary>
	/// Clears the exceptions first, then calls kmv.
	/// </summary>
	internal static unsafe void ClearRecord(SQLiteAppointmentRecord* record)
	{
		ClearExceptions((AppointmentRecord*)record);
		kmv(record);
		return;
	}

	internal static unsafe void LoadDefaultEim()
	{
		eim = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEik()
	{
		eik = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEih()
	{
		eih = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEis()
	{
		eis = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEio()
	{
		eio = GetGenericCategory();
		return;
	}

	/// <summary>
	/// Passes the record to hna as its CompletionRecordBase.
	/// </summary>
	internal static unsafe void CompleteRecord(SQLiteCompletionRecord* record)
	{
		hna((CompletionRecordBase*)record);
		return;
	}

	internal static unsafe void LoadDefaultEoj()
	{
		eoj = GetGenericCategory();
		return;
	}

	internal static unsafe void LoadDefaultEoc()
	{
		eoc = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEnr()
	{
		enr = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEpp()
	{
		epp = GetSystemCategory();
		return;
	}

	internal static unsafe void LoadDefaultEoo()
	{
		eoo = GetGenericCategory();
		return;
	}
}
