//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
    using System.Collections.Generic;
//--}}}

    public static class AttributeIdsMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(List<int> value)
        {
            // Four bytes for the leading element count, plus each element's own size; for the list
            // [3, 9] that is 4 plus two IntMarshaller sizes, which matches what Encode writes.
            int __result = 4;
            foreach (var param in value)
            {
                __result += IntMarshaller.SizeOf(param);
            }
            return __result;
        }
        //--}}}
        //--{{{ Encode
        public static void Encode(
            System.IO.BinaryWriter toSend,
            List<int> attributeIds,
            ConnectionHandler ch)
        {
            // Encoding walks a copy, so the count written first equals the number of elements that
            // follow. A null list throws here, before any byte is written.
            List<int> __safeMd5Param = new List<int>(attributeIds);
            var __count = __safeMd5Param.Count;
            toSend.Write(__count);
            foreach (var __item in __safeMd5Param)
            {
                IntMarshaller.Encode(toSend, __item, ch);
            }
        }
        //--}}}
        //--{{{ Decode
        public static List<int> Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            int __count = data.ReadInt32();
            // Encode never writes a negative count, so one here rejects the stream; a count of
            // zero yields an empty list.
            if (__count < 0)
            {
                throw new System.IO.InvalidDataException("Negative element count in stream.");
            }
            List<int> __result = new List<int>(InitialCapacity(data, __count));
            for (int __i = 0; __i < __count; ++__i)
            {
                __result.Add(IntMarshaller.Decode(data, ch));
            }
            return __result;
        }
        //--}}}

        private static int InitialCapacity(System.IO.BinaryReader data, int count)
        {
            var stream = data.BaseStream;
            // Without seeking, the remaining length is unknown, so the list starts empty and grows
            // as elements are added.
            if (!stream.CanSeek)
            {
                return 0;
            }
            long remaining = System.Math.Max(stream.Length - stream.Position, 0);
            return (int)System.Math.Min(count, remaining);
        }
    }
}
//--}}}
