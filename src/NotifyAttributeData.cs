//--{{{ File
namespace Ixvera.IFace.Persisti
//--{{{ Includes
{
    using Ixvera.Proglibs.Ipc2;
    using Ixvera.Proglibs.Dus;
//--}}}

    //--{{{ Class

    public class NotifyAttributeData
    {

        //--{{{ Member Variables
        // Unique Identifier from the attribute in the server.
        public int Id { get; set; }

        // Unique Identifier of the resource
        public int UniqueId { get; set; }

        // String Value of the attribute.
        public string StrValue { get; set; } = "";

        // Integer Value of the attribute, may be null (optional value usage).
        public bool HasIntValue { get { return IntValue != null; } }
        /// <summary>
        /// Null means the attribute carries no integer. HasIntValue reports this, and the
        /// marshaller sends a presence flag followed by the value only when one is set.
        /// </summary>
        public int? IntValue { get; set; }

        // Full path of the owning resource
        public string ResourcePath { get; set; } = "";

        // Deprecated
        public bool DeprecatedUpdateUsage { get; set; }

        // Parent resource
        public IResource ParentResource { get; set; }
        //--}}}

        //--{{{ Constructors
        public NotifyAttributeData()
        {
        }

        /// <summary>
        /// This is a shallow copy. Strings are immutable and the int is a value, but ParentResource
        /// refers to the same object as orig's.
        /// </summary>
        public NotifyAttributeData(NotifyAttributeData orig)
        {
            Id = orig.Id;
            UniqueId = orig.UniqueId;
            StrValue = orig.StrValue;
            IntValue = orig.IntValue;
            ResourcePath = orig.ResourcePath;
            DeprecatedUpdateUsage = orig.DeprecatedUpdateUsage;
            ParentResource = orig.ParentResource;
        }
        //--}}}

        //--{{{ Comparison
        public override int GetHashCode()
        {
            // Folds together, with XOR, the same seven fields that == compares, skipping any
            // reference or nullable field that is null.
            int result = 0;
            result ^= Id.GetHashCode();
            result ^= UniqueId.GetHashCode();
            if (StrValue != null)
                result ^= StrValue.GetHashCode();

            if (IntValue != null)
                result ^= IntValue.GetHashCode();

            if (ResourcePath != null)
                result ^= ResourcePath.GetHashCode();

            result ^= DeprecatedUpdateUsage.GetHashCode();

            // Uses the resource object's own hash, while == below compares resources by reference,
            // so equal instances still hash alike.
            if (ParentResource != null)
                result ^= ParentResource.GetHashCode();

            return result;
        }
        public override bool Equals(object obj)
        {
            // Delegates to == after the type test, so Equals(null) is false.
            return obj is NotifyAttributeData && this == (NotifyAttributeData)obj;
        }
        public static bool operator == (NotifyAttributeData lhs, NotifyAttributeData rhs)
        {
            if (object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            // The object casts keep these null checks from calling this operator recursively.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            // Strings compare by content and IntValue by lifted equality, so two nulls are equal
            // but null and 0 are not. ParentResource, typed as an interface, compares by
            // reference.
            bool result = true
                && (lhs.Id == rhs.Id)
                && (lhs.UniqueId == rhs.UniqueId)
                && (lhs.StrValue == rhs.StrValue)
                && (lhs.IntValue == rhs.IntValue)
                && (lhs.ResourcePath == rhs.ResourcePath)
                && (lhs.DeprecatedUpdateUsage == rhs.DeprecatedUpdateUsage)
                && (lhs.ParentResource == rhs.ParentResource)
                ;

            return result;
        }
        public static bool operator != (NotifyAttributeData lhs, NotifyAttributeData rhs)
        {
            return !(lhs == rhs);
        }
        //--}}}

        //--{{{ String Conversion
        public override string ToString()
        {
            // Builds one line listing every field in order. A null string, int or resource appears
            // as 'none', for example int_value='none' when IntValue is null.
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            result.Append("NotifyAttributeData");
            result.Append("; id=");
            result.Append(Id.ToString());
            result.Append("; unique_id=");
            result.Append(UniqueId.ToString());
            if (StrValue != null)
            {
                result.Append("; str_value=");
                result.Append(StrValue.ToString());
            }
            else
            {
                result.Append("; str_value='none'");
            }
            if (IntValue != null)
            {
                result.Append("; int_value=");
                result.Append(IntValue.ToString());
            }
            else
            {
                result.Append("; int_value='none'");
            }
            if (ResourcePath != null)
            {
                result.Append("; resource_path=");
                result.Append(ResourcePath.ToString());
            }
            else
            {
                result.Append("; resource_path='none'");
            }
            result.Append("; deprecated_update_usage=");
            result.Append(DeprecatedUpdateUsage.ToString());
            if (ParentResource != null)
            {
                result.Append("; parent_resource=");
                // The resource's own ToString decides this part of the text.
                result.Append(ParentResource.ToString());
            }
            else
            {
                result.Append("; parent_resource='none'");
            }

            return result.ToString();
        }
        //--}}}
    }

    //--}}}
    //--{{{ Marshaller

    public static class NotifyAttributeDataMarshaller
    {
        //--{{{ SizeOf
        public static int SizeOf(NotifyAttributeData value)
        {
            // The sum of the field sizes in wire order; each must match what Encode writes for the
            // same field.
            int __result = 0;
            __result += IntMarshaller.SizeOf(value.Id);
            __result += IntMarshaller.SizeOf(value.UniqueId);
            __result += StringMarshaller.SizeOf(value.StrValue);
            // The leading 1 is the one-byte presence flag that BinaryWriter writes for a bool. The
            // int size is added only when a value exists, so a null IntValue costs exactly 1 byte.
            __result += 1 + ((value.IntValue == null) ? 0 : IntMarshaller.SizeOf(value.IntValue.Value));
            __result += StringMarshaller.SizeOf(value.ResourcePath);
            __result += BoolMarshaller.SizeOf(value.DeprecatedUpdateUsage);
            // The parent resource is sized by ResourceMarshaller, the same marshaller that Encode
            // and Decode use for it.
            __result += ResourceMarshaller.SizeOf(value.ParentResource);

            return __result;
        }
        //--}}}
        //--{{{ Encode
        public static void Encode(System.IO.BinaryWriter toSend, NotifyAttributeData item, ConnectionHandler ch)
        {
            // The field order here (Id, UniqueId, StrValue, IntValue, ResourcePath,
            // DeprecatedUpdateUsage, ParentResource) is the order Decode reads, so both must
            // change together.
            IntMarshaller.Encode(toSend, item.Id, ch);
            IntMarshaller.Encode(toSend, item.UniqueId, ch);
            StringMarshaller.Encode(toSend, item.StrValue, ch);

            {
                var tmp = item.IntValue;
                // The flag is written with BinaryWriter directly rather than through
                // BoolMarshaller, and Decode reads it back with ReadBoolean.
                toSend.Write(tmp != null);
                if (tmp != null)
                {
                    IntMarshaller.Encode(toSend, tmp.Value, ch);
                }
            }
            StringMarshaller.Encode(toSend, item.ResourcePath, ch);
            BoolMarshaller.Encode(toSend, item.DeprecatedUpdateUsage, ch);
            {
                var tmp = item.ParentResource;
                // ParentResource has no presence flag, unlike IntValue, so it must be non-null.
                // That is checked with Dus.Assert before ResourceMarshaller.Encode runs.
                Dus.Assert(tmp != null, "Marshalling error: Non-optional element 'item.ParentResource' in struct 'NotifyAttributeData' is null!", "C:\\agent03\\_work\\1\\b\\Release_x64\\interfaces\\InterMediates\\persisti.ifcodegen\\generated\\cs2\\persisti\\csharp2\\src\\NotifyAttributeDataMarshaller.cs", 49, "Encode");
                ResourceMarshaller.Encode(toSend, tmp, ch);
            }
        }
        //--}}}
        //--{{{ Decode
        public static NotifyAttributeData Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            // The new instance starts with IntValue null, so skipping the read below leaves it
            // absent.
            NotifyAttributeData __result = new NotifyAttributeData();

            __result.Id = IntMarshaller.Decode(data, ch);
            __result.UniqueId = IntMarshaller.Decode(data, ch);
            __result.StrValue = StringMarshaller.Decode(data, ch);

            // A false flag means no int bytes follow, and the next read is then ResourcePath.
            if (data.ReadBoolean())
            {
                __result.IntValue = IntMarshaller.Decode(data, ch);
            }

            __result.ResourcePath = StringMarshaller.Decode(data, ch);
            __result.DeprecatedUpdateUsage = BoolMarshaller.Decode(data, ch);
            // No flag precedes the parent, so it is read unconditionally, matching Encode.
            __result.ParentResource = ResourceMarshaller.Decode(data, ch);

            return __result;
        }
        //--}}}
    }
    //--}}}
}
//--}}}
