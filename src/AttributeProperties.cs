//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Class

    public class AttributeProperties
    {

        //--{{{ Member Variables
        public bool Notification { get; set; }
        /// <summary>
        /// A default-constructed instance has Notification and Temporary false, Access ReadOnly and
        /// Backup Inherit, since those enum members have the value 0.
        /// </summary>
        public AccessType Access { get; set; }
        public bool Temporary { get; set; }
        public BackupType Backup { get; set; }
        //--}}}

        //--{{{ Constructors
        public AttributeProperties()
        {
        }

        /// <summary>
        /// Copies all four fields, which are value types, so the copy shares nothing with orig.
        /// </summary>
        public AttributeProperties(AttributeProperties orig)
        {
            Notification = orig.Notification;
            Access = orig.Access;
            Temporary = orig.Temporary;
            Backup = orig.Backup;
        }
        //--}}}

        //--{{{ Comparison
        public override int GetHashCode()
        {
            // The hash combines, by XOR, the same four fields that == compares, so instances that
            // compare equal hash equally.
            int result = 0;
            result ^= Notification.GetHashCode();
            result ^= Access.GetHashCode();
            result ^= Temporary.GetHashCode();
            result ^= Backup.GetHashCode();

            return result;
        }
        public override bool Equals(object obj)
        {
            // The is-test makes Equals false for null and for other types before the cast.
            return obj is AttributeProperties && this == (AttributeProperties)obj;
        }
        public static bool operator == (AttributeProperties lhs, AttributeProperties rhs)
        {
            // Identical references, including two nulls, are equal without looking at the fields.
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            // Casting to object forces a reference null test instead of calling this operator
            // again, which would recurse.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // Equality is checked field by field, and all four fields must match.
            bool result = true
                && (lhs.Notification == rhs.Notification)
                && (lhs.Access == rhs.Access)
                && (lhs.Temporary == rhs.Temporary)
                && (lhs.Backup == rhs.Backup)
                ;

            return result;
        }
        public static bool operator != (AttributeProperties lhs, AttributeProperties rhs)
        {
            return !(lhs == rhs);
        }
        //--}}}

        //--{{{ String Conversion
        public override string ToString()
        {
            // Produces a single line such as 'AttributeProperties; notification=True;
            // access=ReadOnly; temporary=False; backup=Inherit'.
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            result.Append("AttributeProperties");
            result.Append("; notification=");
            result.Append(Notification.ToString());
            result.Append("; access=");
            result.Append(Access.ToString());
            result.Append("; temporary=");
            result.Append(Temporary.ToString());
            result.Append("; backup=");
            result.Append(Backup.ToString());

            return result.ToString();
        }
        //--}}}
    }

    //--}}}
    //--{{{ Marshaller

    public static class AttributePropertiesMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(AttributeProperties value)
        {
            // The byte count is the sum of the four field sizes in wire order; the two enum fields
            // contribute 4 each.
            int __result = 0;
            __result += BoolMarshaller.SizeOf(value.Notification);
            __result += AccessTypeMarshaller.SizeOf(value.Access);
            __result += BoolMarshaller.SizeOf(value.Temporary);
            __result += BackupTypeMarshaller.SizeOf(value.Backup);

            return __result;
        }
        //--}}}
        //--{{{ Encode
        public static void Encode(System.IO.BinaryWriter toSend, AttributeProperties item, ConnectionHandler ch)
        {
            // Wire order is Notification, Access, Temporary, Backup. Decode reads in exactly this
            // order, so both must change together.
            BoolMarshaller.Encode(toSend, item.Notification, ch);
            AccessTypeMarshaller.Encode(toSend, item.Access, ch);
            BoolMarshaller.Encode(toSend, item.Temporary, ch);
            BackupTypeMarshaller.Encode(toSend, item.Backup, ch);
        }
        //--}}}
        //--{{{ Decode
        public static AttributeProperties Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // Starts from a default instance and overwrites every field from the stream.
            AttributeProperties __result = new AttributeProperties();

            __result.Notification = BoolMarshaller.Decode(data, ch);
            __result.Access = AccessTypeMarshaller.Decode(data, ch);
            __result.Temporary = BoolMarshaller.Decode(data, ch);
            __result.Backup = BackupTypeMarshaller.Decode(data, ch);

            return __result;
        }
        //--}}}
    }
    //--}}}
}
//--}}}
