/*
 * Writes and reads a 32-bit int as 4 little-endian bytes, so SizeOf is always 4. The proxies use
 * it for the stub id and method id that frame every message, giving 4 + 1 + 4 = 9 header bytes.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    internal static class IntMarshaller
    {
        internal static int SizeOf(int value)
        {
           int size = 0;

            size += 4; // int value
            return size;
        }
        internal static void Encode(BinaryWriter toSend, int value, ConnectionHandler ch)
        {

            toSend.Write(value);
        }
        internal static int Decode(BinaryReader data, ConnectionHandler ch)
        {
            int value = data.ReadInt32();

            return value;
        }
    }
} /* namespace Ixvera.IFace.Persisti */
