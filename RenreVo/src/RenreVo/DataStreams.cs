/*
 * The engine's data streams. A document is a series of slots, each a four-character code, the
 * length of its data and the data; values are written big-endian. DataOutputStream writes values
 * and, being a Stream, lets callers append raw bytes; DataInputStream reads them back in the same
 * order. Both work on the stream their native stream holds; closing the wrapper leaves that
 * stream open, since the document goes on after a slot. SlotWriter writes one slot: the code and a
 * length that Close fills in once the data is written.
 */
using System;
using System.IO;
using System.Text;

namespace RenreVo
{
    public unsafe partial class DataInputStream
    {
        internal DataInputStream(global::DataInputStream* stream)
        {
            mStream = stream;
        }

        internal global::DataInputStream* Unwrap()
        {
            return mStream;
        }

        private Stream Input
        {
            get
            {
                return (Stream)LBWindowsPlatform.String.Target(&mStream->mStream);
            }
        }

        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = Input.Read(bytes, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        public byte ReadByte()
        {
            return ReadBytes(1)[0];
        }

        public short ReadInt16()
        {
            return BitConverter.ToInt16(ReadBytes(2), 0);
        }

        public int ReadInt32()
        {
            return BitConverter.ToInt32(ReadBytes(4), 0);
        }

        public uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadBytes(4), 0);
        }

        public long ReadInt64()
        {
            return BitConverter.ToInt64(ReadBytes(8), 0);
        }

        public ulong ReadUInt64()
        {
            return BitConverter.ToUInt64(ReadBytes(8), 0);
        }

        public double ReadDouble()
        {
            return BitConverter.ToDouble(ReadBytes(8), 0);
        }

        /// <summary>A string written by DataOutputStream.WriteData(string): its length in bytes, then UTF-8.</summary>
        public string ReadString()
        {
            int length = ReadInt32();
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                bytes[i] = ReadByte();
            }
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>Skips length bytes, the rest of a slot nobody reads.</summary>
        public void Skip(uint length)
        {
            Input.Seek(length, SeekOrigin.Current);
        }

        /// <summary>The position in the stream.</summary>
        public long Position
        {
            get
            {
                return Input.Position;
            }
        }

        private global::DataInputStream* mStream;
    }

    public unsafe partial class DataOutputStream : Stream
    {
        internal DataOutputStream(global::DataOutputStream* stream)
        {
            mStream = stream;
        }

        internal global::DataOutputStream* Unwrap()
        {
            return mStream;
        }

        private Stream Output
        {
            get
            {
                return (Stream)LBWindowsPlatform.String.Target(&mStream->mStream);
            }
        }

        private void WriteBigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            Output.Write(bytes, 0, bytes.Length);
        }

        public void WriteData(bool value)
        {
            Output.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void WriteData(byte value)
        {
            Output.WriteByte(value);
        }

        public void WriteData(short value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public void WriteData(int value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public void WriteData(uint value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public void WriteData(long value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public void WriteData(ulong value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        public void WriteData(double value)
        {
            WriteBigEndian(BitConverter.GetBytes(value));
        }

        /// <summary>Writes a string as its length in bytes and its UTF-8 bytes.</summary>
        public void WriteData(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            WriteData(bytes.Length);
            Output.Write(bytes, 0, bytes.Length);
        }

        public override void WriteByte(byte value)
        {
            Output.WriteByte(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Output.Write(buffer, offset, count);
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return Output.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return Output.Length; }
        }

        public override long Position
        {
            get { return Output.Position; }
            set { Output.Position = value; }
        }

        public override void Flush()
        {
            Output.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return Output.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            Output.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>Leaves the document's stream open: a writer closed after one slot must not end the document.</summary>
        protected override void Dispose(bool disposing)
        {
            Flush();
        }

        private global::DataOutputStream* mStream;
    }

    /// <summary>Writes one slot: the code and the length of what is written until Close.</summary>
    public class SlotWriter
    {
        public SlotWriter(DataOutputStream stream, uint code)
        {
            mStream = stream;
            stream.WriteData(code);
            mLengthPosition = stream.Position;
            stream.WriteData((uint)0);
        }

        public void Close()
        {
            long end = mStream.Position;
            mStream.Position = mLengthPosition;
            mStream.WriteData((uint)(end - mLengthPosition - 4));
            mStream.Position = end;
        }

        private readonly DataOutputStream mStream;
        private readonly long mLengthPosition;
    }

    /// <summary>The codes of the slots the program's window keeps in a document.</summary>
    public static class StorageCode
    {
        public const uint ContextUserInterface = 0x43585549;       // 'CXUI'
        public const uint UserInterfaceData = 0x55496461;          // 'UIda'
        public const uint UserInterfaceWindowsData = 0x5549776E;   // 'UIwn'
        public const uint UserInterfaceToDoList = 0x55495444;      // 'UITD'
        public const uint UIToDoListData = 0x54446461;             // 'TDda'
        public const uint UIToDoPriorities = 0x54447072;           // 'TDpr'
        public const uint UIToDoWindowsPageSetup = 0x54447770;     // 'TDwp'
        public const uint UserInterfaceDetailsPanel = 0x55494450;  // 'UIDP'
        public const uint UIDetailsPanelData = 0x44506461;         // 'DPda'
        public const uint UserInterfaceOutline = 0x55494F4C;       // 'UIOL'
        public const uint UIOutlineWishVisiblity = 0x4F4C7776;     // 'OLwv'
        public const uint UIOutlineWindowsPageSetup = 0x4F4C7770;  // 'OLwp'
        public const uint UserInterfaceBalance = 0x55494241;       // 'UIBA'
        public const uint UIBalanceWindowsPageSetup = 0x42417770;  // 'BAwp'
        public const uint UserInterfaceMonth = 0x55494D4F;         // 'UIMO'
        public const uint UIMonthWindowsPageSetup = 0x4D4F7770;    // 'MOwp'
        public const uint UserInterfaceWeek = 0x55495745;          // 'UIWE'
        public const uint UIWeekWindowsPageSetup = 0x57457770;     // 'WEwp'
        public const uint UserInterfaceDay = 0x55494441;           // 'UIDA'
        public const uint UIDayWindowsPageSetup = 0x44417770;      // 'DAwp'
    }
}
