//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Enumeration
    public enum BackupType
        //--{{{ Members
        {
            /// <summary>
            /// Implicit values run from Inherit 0 to Service 5. Inherit being 0 makes it the
            /// default for BackupType fields, unlike AccessType, where Inherit is 2.
            /// </summary>
            Inherit,
            None,
            User,
            Userinstance,
            Engine,
            Service,
        }
        //--}}}
    //--}}}
    //--{{{ Marshalling
    public static class BackupTypeMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(BackupType value)
        {
            // A fixed four bytes regardless of value, matching the int written by Encode.
            return 4;
        }
        //--}}}
        //--{{{ Encoder
        public static void Encode(System.IO.BinaryWriter toSend, BackupType value, ConnectionHandler ch)
        {
            toSend.Write((int)value);
        }
        //--}}}
        //--{{{ Decoder
        public static BackupType Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // Reads the int that Encode wrote and casts it back to the member with that value.
            return (BackupType)data.ReadInt32();
        }
        //--}}}
    }
    //--}}}
}
//--}}}
