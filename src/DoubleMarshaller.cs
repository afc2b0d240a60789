/*
 * Writes and reads a double as the 8 little-endian IEEE 754 bytes that BinaryWriter and
 * BinaryReader use, which is why SizeOf returns 8 for any value. NaN and infinities pass through
 * as their bit patterns.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    internal static class DoubleMarshaller
    {
        internal static int SizeOf(double value)
        {
           int size = 0;

            size += 8; // double value
            return size;
        }
        internal static void Encode(BinaryWriter toSend, double value, ConnectionHandler ch)
        {

            toSend.Write(value);
        }
        internal static double Decode(BinaryReader data, ConnectionHandler ch)
        {
            double value = data.ReadDouble();

            return value;
        }
    }
} /* namespace Ixvera.IFace.Persisti */
