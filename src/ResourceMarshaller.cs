/*
 * Turns resources into a single integer id on an IPC connection and back: the server registers or
 * reuses a stub for each resource it sends and maps incoming ids back to that stub's instance,
 * while the client sends its proxy's stub id and creates or reuses proxies for incoming ids.
 */
using System;
using System.IO;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Persisti
{
  /// Supports marshalling of @ref Resource "resources" for this intermediate.
  public static class ResourceMarshaller
  {
    public static int SizeOf(IResource value)
    {
      // Fixed size, because Decode reads exactly one Int32 id.
      return 4; //Type ReferenceTyp as int
    }

    public static void Encode(BinaryWriter toSend,IResource resource,ConnectionHandler ch)
    {
      if (!ch.IsServer)
      {
        // A client only sends proxies back, so this cast throws for any other resource.
        ResourceProxy proxy=(ResourceProxy) resource;
        toSend.Write(proxy.StubId);
        return;
      }
      // The handler supplies the id for a new stub; an existing stub for the same resource is
      // reused.
      ResourceStub stub=(ResourceStub) ch.GetOrCreateStub(resource,typeof(IResource),(id) => {
          return new ResourceStub(resource,id,ch);
        });
      toSend.Write(stub.Id);
      return;
    }

    public static IResource Decode(BinaryReader data,ConnectionHandler ch)
    {
      IResource res=null;
      int id=data.ReadInt32();
      if (!ch.IsServer)
      {
        res=(IResource) ch.GetOrCreateProxy(id,() => {
            return new ResourceProxy(id,ch);
          });
        return res;
      }
      // Server side: the id names a stub the server created in Encode.
      res=(IResource) ch.GetStub(id).Instance;
      return res;
    }
  }
}
