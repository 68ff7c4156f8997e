/*
 * The engine's data streams: DataInputStream reads and DataOutputStream writes the slots of a
 * document through a native stream.
 */
using System;

namespace RenreVo
{
    public partial class DataInputStream
    {
        internal unsafe DataInputStream(global::DataInputStream* stream)
        {
            mStream = stream;
        }

        internal unsafe global::DataInputStream* Unwrap()
        {
            return mStream;
        }

        private unsafe global::DataInputStream* mStream;
    }

    public partial class DataOutputStream
    {
        internal unsafe DataOutputStream(global::DataOutputStream* stream)
        {
            mStream = stream;
        }

        internal unsafe global::DataOutputStream* Unwrap()
        {
            return mStream;
        }

        private unsafe global::DataOutputStream* mStream;
    }
}
