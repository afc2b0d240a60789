/*
 * Sets up and tears down the persisti service over the Ipc2 connection layer through one shared
 * static Connector, and turns IPersist references into 4-byte stub ids and back. A server
 * registers its IPersist implementation together with a factory that wraps it in a PersistStub. A
 * client connects, sends a bootstrap call addressed to stub 0, and gets back a proxy plus the
 * server's version string, which must equal its own. PersistMarshaller writes a proxy's stub id on
 * the client and a stub's id on the server, and Decode reverses that.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.Collections.Generic;

namespace Ixvera.IFace.Persisti
{
  public class PersistConnector : Connector
  {
    const string CLIENT_VERSION = "0.1.0";
    static PersistConnector sInstance = new PersistConnector();
    public static void RegisterServer(IPersist instance)
    {
      RegisterServer(instance, false);      
    }
    
    public static void RegisterServer(IPersist instance, bool allowRemote)
    {
      sInstance.SetProtocolChksum("7B373629B26006A26B6D7B51376A32BC");

      List<string> moduleNames = new List<string>();
      moduleNames.Add("persisti");

      sInstance.RegisterServerImpl("PERSISTI", allowRemote, typeof(IPersist), instance, (int id, ConnectionHandler ch, object inst) => { return new PersistStub((IPersist)inst, id, ch); }, moduleNames);
    }

    public static void UnregisterServer()
    {
      sInstance.UnregisterServerImpl();
    }

    public static IPersist Connect()
    {
      return Connect(null);
    }

    public static IPersist Connect(string host)
    {
      List<string> moduleNames = new List<string>();
      moduleNames.Add("persisti");
      
      ConnectionHandler ch = sInstance.ConnectImpl("PERSISTI", host, moduleNames);

      // The 9 bytes are stub id (4) + module id (1) + method id (4), all zero for this bootstrap
      // call. The reply is read as a persist reference followed by the version string, the same
      // order in which PersistStub's connect branch encodes them.
      ByteStream toSend = ch.Allocate(9);
      IntMarshaller.Encode(toSend.Writer, 0, ch); // stubid
      ByteMarshaller.Encode(toSend.Writer, 0, ch); // module id
      IntMarshaller.Encode(toSend.Writer, 0, ch); // method id
      ByteStream received = ch.Send(toSend, true);
      IPersist persist = PersistMarshaller.Decode(received.Reader, ch);
      string serverVersion = StringMarshaller.Decode(received.Reader, ch);
      ch.Free(received);

	  Dus.Assert(serverVersion == CLIENT_VERSION, "Server version differs from client version (" + serverVersion + " != " + CLIENT_VERSION + ")");

      return persist;
    }

    public static void Disconnect(IPersist connectorProxy)
    {
      // connectorProxy must implement IProxy, as PersistProxy does; otherwise this cast throws
      // InvalidCastException.
      sInstance.DisconnectImpl(((IProxy)connectorProxy).GetConnectionHandler());
    }
  }

  public static class PersistMarshaller
  {
    public static int SizeOf(IPersist value)
    {
      return sizeof(int);
    }
    
    public static void Encode(System.IO.BinaryWriter toSend, IPersist persist, ConnectionHandler ch)
    {
      if (!ch.IsServer)
      {
        PersistProxy persistProxy = (PersistProxy) persist;
        toSend.Write(persistProxy.StubId);
        return;
      }
      PersistStub persistStub = (PersistStub)ch.GetOrCreateStub(persist, typeof(IPersist), (int id) => { return new PersistStub(persist, id, ch); });
      toSend.Write(persistStub.Id);
    }

    public static IPersist Decode(System.IO.BinaryReader data, ConnectionHandler ch)
    {
      IPersist retVal = null;

      int stubId = data.ReadInt32();
      if (!ch.IsServer)
      {
        retVal = (IPersist)ch.GetOrCreateProxy(stubId, () => { return new PersistProxy(stubId, ch); });
      }
      else
      {
        retVal = (IPersist)ch.GetStub(stubId).Instance;
      }
      return retVal;
    }
  }
}
