//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
    using System.Collections.Generic;
//--}}}

    public static class AttributeItemsMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(List<AttributeItem> value)
        {
            // Starts at 4 for the int count written by Encode and adds
            // AttributeItemMarshaller.SizeOf for every element, so an empty list sizes to 4.
            int __result = 4;
            foreach (var param in value)
            {
                __result += AttributeItemMarshaller.SizeOf(param);
            }
            return __result;
        }
        //--}}}
        //--{{{ Encode
        public static void Encode(
            System.IO.BinaryWriter toSend,
            List<AttributeItem> attributeItems,
            ConnectionHandler ch)
        {
            // Count and elements both come from this copy, which keeps the written count
            // consistent with the items that follow it.
            List<AttributeItem> __safeMd5Param = new List<AttributeItem>(attributeItems);
            var __count = __safeMd5Param.Count;
            toSend.Write(__count);
            foreach (var __item in __safeMd5Param)
            {
                AttributeItemMarshaller.Encode(toSend, __item, ch);
            }
        }
        //--}}}
        //--{{{ Decode
        public static List<AttributeItem> Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            int __count = data.ReadInt32();
            // Negative counts are rejected with InvalidDataException before any list is allocated.
            if (__count < 0)
            {
                throw new System.IO.InvalidDataException("Negative element count in stream.");
            }
            // The starting capacity is never larger than the count or than the unread bytes of a
            // seekable stream, so an oversized count does not reserve memory up front.
            List<AttributeItem> __result = new List<AttributeItem>(InitialCapacity(data, __count));
            for (int __i = 0; __i < __count; ++__i)
            {
                __result.Add(AttributeItemMarshaller.Decode(data, ch));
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
            // Max keeps the remainder at zero when Position already lies past Length.
            long remaining = System.Math.Max(stream.Length - stream.Position, 0);
            return (int)System.Math.Min(count, remaining);
        }
    }
}
//--}}}
