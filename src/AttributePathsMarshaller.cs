//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
    using System.Collections.Generic;
//--}}}

    public static class AttributePathsMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(List<string> value)
        {
            // Four bytes for the count plus StringMarshaller.SizeOf for every path, the same
            // sequence that Encode produces.
            int __result = 4;
            foreach (var param in value)
            {
                __result += StringMarshaller.SizeOf(param);
            }
            return __result;
        }
        //--}}}
        //--{{{ Encode
        public static void Encode(
            System.IO.BinaryWriter toSend,
            List<string> attributePaths,
            ConnectionHandler ch)
        {
            // Iterating a copy ties the count written on the next lines to the strings actually
            // encoded.
            List<string> __safeMd5Param = new List<string>(attributePaths);
            var __count = __safeMd5Param.Count;
            toSend.Write(__count);
            foreach (var __item in __safeMd5Param)
            {
                StringMarshaller.Encode(toSend, __item, ch);
            }
        }
        //--}}}
        //--{{{ Decode
        public static List<string> Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // The count must be read before the elements, matching the order in which Encode wrote
            // them; zero gives an empty list and a negative value throws.
            int __count = data.ReadInt32();
            if (__count < 0)
            {
                throw new System.IO.InvalidDataException("Negative element count in stream.");
            }
            List<string> __result = new List<string>(InitialCapacity(data, __count));
            for (int __i = 0; __i < __count; ++__i)
            {
                __result.Add(StringMarshaller.Decode(data, ch));
            }
            return __result;
        }
        //--}}}

        private static int InitialCapacity(System.IO.BinaryReader data, int count)
        {
            var stream = data.BaseStream;
            if (!stream.CanSeek)
            {
                // A non-seekable stream gives no length to bound the capacity, so zero is used and
                // the list grows on demand.
                return 0;
            }
            // For example, a count of 5 with 3 bytes left gives a capacity of 3. The cast to int
            // is safe because the result is at most the count.
            long remaining = System.Math.Max(stream.Length - stream.Position, 0);
            return (int)System.Math.Min(count, remaining);
        }
    }
}
//--}}}
