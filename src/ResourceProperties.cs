//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
//--}}}

    //--{{{ Class

    public class ResourceProperties
    {

        //--{{{ Member Variables
        public bool DynamicList { get; set; }
        /// <summary>
        /// The default values are DynamicList and Temporary false, Access ReadOnly and Backup
        /// Inherit, the zero members of both enums.
        /// </summary>
        public AccessType Access { get; set; }
        public bool Temporary { get; set; }
        public BackupType Backup { get; set; }
        //--}}}

        //--{{{ Constructors
        public ResourceProperties()
        {
        }

        /// <summary>
        /// A member-wise copy of four value-typed fields; a null orig throws
        /// NullReferenceException.
        /// </summary>
        public ResourceProperties(ResourceProperties orig)
        {
            DynamicList = orig.DynamicList;
            Access = orig.Access;
            Temporary = orig.Temporary;
            Backup = orig.Backup;
        }
        //--}}}

        //--{{{ Comparison
        public override int GetHashCode()
        {
            // XORs the hashes of the fields compared by ==, which keeps equal instances at equal
            // hashes.
            int result = 0;
            result ^= DynamicList.GetHashCode();
            result ^= Access.GetHashCode();
            result ^= Temporary.GetHashCode();
            result ^= Backup.GetHashCode();

            return result;
        }
        public override bool Equals(object obj)
        {
            // False for null or for any object that is not a ResourceProperties; otherwise the
            // field comparison decides.
            return obj is ResourceProperties && this == (ResourceProperties)obj;
        }
        public static bool operator == (ResourceProperties lhs, ResourceProperties rhs)
        {
            // The same reference, or both null, counts as equal.
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            // If only one side is null, the two are unequal. The object casts stop the null check
            // from re-entering this operator.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // All four fields take part. A field added to the class must also be added here, to
            // the hash, to the copy constructor and to the marshaller, to keep them in step.
            bool result = true
                && (lhs.DynamicList == rhs.DynamicList)
                && (lhs.Access == rhs.Access)
                && (lhs.Temporary == rhs.Temporary)
                && (lhs.Backup == rhs.Backup)
                ;

            return result;
        }
        public static bool operator != (ResourceProperties lhs, ResourceProperties rhs)
        {
            // Defined as the exact negation of ==.
            return !(lhs == rhs);
        }
        //--}}}

        //--{{{ String Conversion
        public override string ToString()
        {
            // Example output: 'ResourceProperties; dynamic_list=False; access=ReadWrite;
            // temporary=True; backup=None'.
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            result.Append("ResourceProperties");
            result.Append("; dynamic_list=");
            result.Append(DynamicList.ToString());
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

    public static class ResourcePropertiesMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(ResourceProperties value)
        {
            // The sum of the four field sizes. The layout of bool, AccessType, bool, BackupType is
            // the same as for AttributeProperties, with DynamicList first.
            int __result = 0;
            __result += BoolMarshaller.SizeOf(value.DynamicList);
            __result += AccessTypeMarshaller.SizeOf(value.Access);
            __result += BoolMarshaller.SizeOf(value.Temporary);
            __result += BackupTypeMarshaller.SizeOf(value.Backup);

            return __result;
        }
        //--}}}
        //--{{{ Encode
        public static void Encode(System.IO.BinaryWriter toSend, ResourceProperties item, ConnectionHandler ch)
        {
            // Decode reads these four fields back in the same order, so the order here is part of
            // the format.
            BoolMarshaller.Encode(toSend, item.DynamicList, ch);
            AccessTypeMarshaller.Encode(toSend, item.Access, ch);
            BoolMarshaller.Encode(toSend, item.Temporary, ch);
            BackupTypeMarshaller.Encode(toSend, item.Backup, ch);
        }
        //--}}}
        //--{{{ Decode
        public static ResourceProperties Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // Begins from defaults and then replaces each field in turn from the stream.
            ResourceProperties __result = new ResourceProperties();

            __result.DynamicList = BoolMarshaller.Decode(data, ch);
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
