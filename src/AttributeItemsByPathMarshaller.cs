//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
    using System.Collections.Generic;
//--}}}

    public static class AttributeItemsByPathMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(List<AttributeItemByPath> value)
        {
            // Size is the four-byte count followed by the size of every AttributeItemByPath as
            // AttributeItemByPathMarshaller computes it, mirroring Encode element for element.
            int __result = 4;
            foreach (var param in value)
            {
                __result += AttributeItemByPathMarshaller.SizeOf(param);
            }
            return __result;
        }
        //--}}}
        //--{{{ Encode
        public static void Encode(
            System.IO.BinaryWriter toSend,
            List<AttributeItemByPath> attributeItemsByPath,
            ConnectionHandler ch)
        {
            // The list is copied before the count is taken, so the count and the loop below see
            // the same elements. A null argument throws from the List constructor.
            List<AttributeItemByPath> __safeMd5Param = new List<AttributeItemByPath>(attributeItemsByPath);
            var __count = __safeMd5Param.Count;
            toSend.Write(__count);
            foreach (var __item in __safeMd5Param)
            {
                AttributeItemByPathMarshaller.Encode(toSend, __item, ch);
            }
        }
        //--}}}
        //--{{{ Decode
        public static List<AttributeItemByPath> Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // Decode reads the four-byte count that Encode wrote first, then exactly that many
            // elements in order.
            int __count = data.ReadInt32();
            if (__count < 0)
            {
                throw new System.IO.InvalidDataException("Negative element count in stream.");
            }
            List<AttributeItemByPath> __result = new List<AttributeItemByPath>(InitialCapacity(data, __count));
            for (int __i = 0; __i < __count; ++__i)
            {
                __result.Add(AttributeItemByPathMarshaller.Decode(data, ch));
            }
            return __result;
        }
        //--}}}

        private static int InitialCapacity(System.IO.BinaryReader data, int count)
        {
            var stream = data.BaseStream;
            if (!stream.CanSeek)
            {
                return 0;
            }
            // Capacity is bounded by the bytes still unread: with Position 100, Length 120 and a
            // count of 1000, the list reserves 20 slots and grows from there. A position beyond
            // the end clamps to 0.
            long remaining = System.Math.Max(stream.Length - stream.Position, 0);
            return (int)System.Math.Min(count, remaining);
        }
    }
}
//--}}}
