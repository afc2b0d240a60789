/*
 * Converts NotifyResourceData to and from a binary stream in the order notify type, Id, UniqueId,
 * ResourcePath, ResourceItem. ResourceItem is a required field with no presence flag, so Encode
 * asserts that it is non-null and Decode always reads it. SizeOf adds up the same five field
 * sizes, and its order has to stay in step with Encode and Decode.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
public static class NotifyResourceDataMarshaller {
  public static int SizeOf(NotifyResourceData value) {
    return
        0
        + ResourceNotifyTypeMarshaller.SizeOf(value.NotifyType)
        + IntMarshaller.SizeOf(value.Id)
        + IntMarshaller.SizeOf(value.UniqueId)
        + StringMarshaller.SizeOf(value.ResourcePath)
        + ResourceMarshaller.SizeOf(value.ResourceItem)
        ;
  }

  public static void Encode(BinaryWriter toSend, NotifyResourceData item, ConnectionHandler ch) {
    ResourceNotifyTypeMarshaller.Encode(toSend, item.NotifyType, ch);
    IntMarshaller.Encode(toSend, item.Id, ch);
    IntMarshaller.Encode(toSend, item.UniqueId, ch);
    StringMarshaller.Encode(toSend, item.ResourcePath, ch);
    {
      var holder = item.ResourceItem;
      // A null resource cannot be sent, since the layout has no slot that marks it absent.
      Dus.Assert(holder!=null, "Marshalling error: Non-optional element 'item.ResourceItem' in struct 'NotifyResourceData' is null!");
      ResourceMarshaller.Encode(toSend, holder, ch);
    }
  }

  public static NotifyResourceData Decode(BinaryReader data, ConnectionHandler ch) {
    NotifyResourceData ret=new NotifyResourceData();
    ret.NotifyType = ResourceNotifyTypeMarshaller.Decode(data, ch);
    ret.Id = IntMarshaller.Decode(data, ch);
    ret.UniqueId = IntMarshaller.Decode(data, ch);
    ret.ResourcePath = StringMarshaller.Decode(data, ch);
    // Always read, so a decoded notification carries a resource whenever Decode returns.
    ret.ResourceItem = ResourceMarshaller.Decode(data, ch);
    return ret;
  }
}
}
