//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Enumeration
    public enum ResourceNotifyType
        //--{{{ Members
        {
            /// <summary>
            /// The wire value is the declaration index: Added 0, Removed 1, Replaced 2, Updated 3.
            /// Reordering changes the protocol.
            /// </summary>
            Added,
            Removed,
            Replaced,
            Updated,
        }
        //--}}}
    //--}}}
    //--{{{ Marshalling
    public static class ResourceNotifyTypeMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(ResourceNotifyType value)
        {
            // Always 4 bytes, matching the single Int32 that Encode writes.
            return 4;
        }
        //--}}}
        //--{{{ Encoder
        public static void Encode(System.IO.BinaryWriter toSend, ResourceNotifyType value, ConnectionHandler ch)
        {
            toSend.Write((int)value);
        }
        //--}}}
        //--{{{ Decoder
        public static ResourceNotifyType Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // Any Int32 is accepted and cast without a range check.
            return (ResourceNotifyType)data.ReadInt32();
        }
        //--}}}
    }
    //--}}}
}
//--}}}
