/*
 * Converts an AttributeItem to and from a binary stream in the order Id, Value, an optional
 * Properties, then ParentId. Properties costs one flag byte, plus its body when it is present.
 * ParentId comes after the optional block, so a flag that is read wrongly would also shift
 * ParentId.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
public static class AttributeItemMarshaller {
  public static int SizeOf(AttributeItem value) {
    return
        0
        + IntMarshaller.SizeOf(value.Id)
        + StringMarshaller.SizeOf(value.Value)
        + (1 + (value.Properties==null ? 0 : AttributePropertiesMarshaller.SizeOf(value.Properties)))
        + IntMarshaller.SizeOf(value.ParentId);
  }

  public static void Encode(BinaryWriter toSend, AttributeItem item, ConnectionHandler ch) {
    IntMarshaller.Encode(toSend, item.Id, ch);
    StringMarshaller.Encode(toSend, item.Value, ch);
    {
       var optional = item.Properties;
       // BinaryWriter writes the bool as a single byte, which matches the 1 counted in SizeOf.
       toSend.Write(optional != null);
       if (optional != null) {
        AttributePropertiesMarshaller.Encode(toSend, optional, ch);
       }
    }
    IntMarshaller.Encode(toSend, item.ParentId, ch);
  }

  public static AttributeItem Decode(BinaryReader data, ConnectionHandler ch) {
    AttributeItem ret=new AttributeItem();
    ret.Id = IntMarshaller.Decode(data, ch);
    ret.Value = StringMarshaller.Decode(data, ch);
    {
        // When the flag is false nothing more is read for Properties, and ParentId follows at
        // once.
        if(data.ReadBoolean()) {
          ret.Properties = AttributePropertiesMarshaller.Decode(data, ch);
        }
    }
    ret.ParentId = IntMarshaller.Decode(data, ch);
    return ret;
  }
}
}
