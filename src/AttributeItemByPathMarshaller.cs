/*
 * Converts an AttributeItemByPath to and from a binary stream. Properties is sent as a one-byte
 * presence flag, followed by its body only when the flag is set. SizeOf, Encode and Decode must
 * list the fields in the same order, or the reader will go out of step with the stream.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
public static class AttributeItemByPathMarshaller {
  public static int SizeOf(AttributeItemByPath value) {
    return
        0
        + StringMarshaller.SizeOf(value.Path)
        + StringMarshaller.SizeOf(value.Value)
        + (1 + (value.Properties==null ? 0 : AttributePropertiesMarshaller.SizeOf(value.Properties)))
        ;
  }

  public static void Encode(BinaryWriter toSend, AttributeItemByPath item, ConnectionHandler ch) {
    StringMarshaller.Encode(toSend, item.Path, ch);
    StringMarshaller.Encode(toSend, item.Value, ch);
    {
       var optional = item.Properties;
       toSend.Write(optional != null);
       if (optional != null) {
        AttributePropertiesMarshaller.Encode(toSend, optional, ch);
       }
    }
  }

  public static AttributeItemByPath Decode(BinaryReader data, ConnectionHandler ch) {
    AttributeItemByPath ret=new AttributeItemByPath();
    ret.Path = StringMarshaller.Decode(data, ch);
    ret.Value = StringMarshaller.Decode(data, ch);
    {
        // A false flag leaves Properties at its default of null, so the item decodes with
        // HasProperties false.
        if(data.ReadBoolean()) {
          ret.Properties = AttributePropertiesMarshaller.Decode(data, ch);
        }
    }
    return ret;
  }
}
}
