/*
 * Turns an INotifyResource into one int id and back, so SizeOf is a fixed 4 bytes, the width
 * BinaryWriter.Write(int) and ReadInt32 use. The two sides mirror each other: a client registers
 * the object as a NotifyResourceStub and sends its Id, which the server decodes into a
 * NotifyResourceProxy. The server sends a proxy's StubId, which the client resolves to its stub's
 * Instance.
 */
using System.IO;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;


namespace Ixvera.IFace.Persisti {
/// @addtogroup group_persisti_cs2_marshallers
/// @{


/// <summary>
/// NotifyResourceMarshaller
/// </summary>
public static class NotifyResourceMarshaller
{


/// <summary>
/// Marshalling for INotifyResource
/// </summary>
public static int SizeOf(INotifyResource value)
{
  return 4;
}

/// <summary>
/// Marshalling for INotifyResource
/// </summary>
public static void Encode(BinaryWriter toSend, INotifyResource notifyResource, ConnectionHandler ch)
{
  if (ch.IsServer == true)
  {
    NotifyResourceProxy proxy = (NotifyResourceProxy)notifyResource;
    toSend.Write(proxy.StubId);

    return;
  }

  NotifyResourceStub stub = (NotifyResourceStub)ch.GetOrCreateStub(notifyResource, typeof(INotifyResource), (int id) => new NotifyResourceStub(notifyResource, id, ch));
  toSend.Write(stub.Id);
}


/// <summary>
/// Unmarshalling for INotifyResource.
/// </summary>
public static INotifyResource Decode(BinaryReader data, ConnectionHandler ch)
{
  INotifyResource ret = null;

  int id = data.ReadInt32();

  if (ch.IsServer == true)
  {
    ret = (INotifyResource)ch.GetOrCreateProxy(id, () => new NotifyResourceProxy(id, ch));
  }
  else
  {
    ret = (INotifyResource)ch.GetStub(id).Instance;
  }
  return ret;
}


} // class


/// @}


} // namespace
