/*
 * Writes and reads one raw byte with BinaryWriter and BinaryReader, so SizeOf is fixed at 1. The
 * proxies and Connect use Encode to place the module id between the two ints of each message
 * header.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    internal static class ByteMarshaller
    {
        internal static int SizeOf(byte value)
        {
           int size = 0;

            size += 1; // byte value
            return size;
        }
        internal static void Encode(BinaryWriter toSend, byte value, ConnectionHandler ch)
        {

            toSend.Write(value);
        }
        internal static byte Decode(BinaryReader data, ConnectionHandler ch)
        {
            byte value = data.ReadByte();

            return value;
        }
    }
} /* namespace Ixvera.IFace.Persisti */
