/*
 * Writes and reads a bool as the single byte used by BinaryWriter.Write(bool) and
 * BinaryReader.ReadBoolean, so SizeOf is fixed at 1. Decode treats any nonzero byte as true.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    internal static class BoolMarshaller
    {
        internal static int SizeOf(bool value)
        {
           int size = 0;

            size += 1; // bool value
            return size;
        }
        internal static void Encode(BinaryWriter toSend, bool value, ConnectionHandler ch)
        {

            toSend.Write(value);
        }
        internal static bool Decode(BinaryReader data, ConnectionHandler ch)
        {
            bool value = data.ReadBoolean();

            return value;
        }
    }
} /* namespace Ixvera.IFace.Persisti */
