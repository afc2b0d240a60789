//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Enumeration
    public enum AccessType
        //--{{{ Members
        {
            /// <summary>
            /// Members take implicit values starting at zero, so ReadOnly is 0, ReadWrite 1 and
            /// Inherit 2. These integers are what the marshaller writes, so reordering the members
            /// changes the encoding.
            /// </summary>
            ReadOnly,
            ReadWrite,
            Inherit,
        }
        //--}}}
    //--}}}
    //--{{{ Marshalling
    public static class AccessTypeMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(AccessType value)
        {
            // The value is ignored, because every member is written as one 32-bit int of four
            // bytes.
            return 4;
        }
        //--}}}
        //--{{{ Encoder
        public static void Encode(System.IO.BinaryWriter toSend, AccessType value, ConnectionHandler ch)
        {
            toSend.Write((int)value);
        }
        //--}}}
        //--{{{ Decoder
        public static AccessType Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // Reads back the same four bytes that Encode wrote and casts them to the enum.
            return (AccessType)data.ReadInt32();
        }
        //--}}}
    }
    //--}}}
}
//--}}}
