/*
 * Sends a string as a 4-byte length followed by its UTF-8 bytes. SizeOf counts the same way; for
 * example, "abc" is 4 + 3 = 7 bytes and "é" is 4 + 2 = 6.
 */
using System.IO;
using System.Text;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    internal static class StringMarshaller
    {
        internal static int SizeOf(string value)
        {
            int size = 0;

            size += sizeof(int) + Encoding.UTF8.GetByteCount(value); // string value

            return size;
        }
        internal static void Encode(BinaryWriter toSend, string value, ConnectionHandler ch)
        {
            byte[] strBytes = Encoding.UTF8.GetBytes(value);
            toSend.Write(strBytes.Length);
            toSend.Write(strBytes);
        }
        internal static string Decode(BinaryReader data, ConnectionHandler ch)
        {
            // The length prefix counts bytes, not characters, so that many bytes are read before
            // UTF-8 decoding.
            int length = data.ReadInt32();
            byte[] strBytes = data.ReadBytes(length);
            string value = Encoding.UTF8.GetString(strBytes);

            return value;
        }
    }
} /* namespace Ixvera.IFace.Persisti */
