/*
 * Writes and reads a 64-bit long as the 8 little-endian bytes of BinaryWriter.Write(long) and
 * BinaryReader.ReadInt64. SizeOf returns 8 for any value, so buffers sized with it match the bytes
 * written.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    internal static class LongMarshaller
    {
        internal static int SizeOf(long value)
        {
           int size = 0;

            size += 8; // long value
            return size;
        }
        internal static void Encode(BinaryWriter toSend, long value, ConnectionHandler ch)
        {

            toSend.Write(value);
        }
        internal static long Decode(BinaryReader data, ConnectionHandler ch)
        {
            long value = data.ReadInt64();

            return value;
        }
    }
} /* namespace Ixvera.IFace.Persisti */
