/*
 * Sends an IServerOperationMonitor callback object as a four-byte id, so that the server can
 * report back to a monitor the client supplied. On the client the local object is registered as a
 * stub, and the stub's id is written. On the server a received id becomes a proxy whose
 * BackupCreated calls travel back to the client. Sending a server proxy back gives its stub id,
 * which the client resolves to its own object.
 */
using System.IO;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    public static class ServerOperationMonitorMarshaller
    {
        public static int SizeOf(IServerOperationMonitor value)
        {
            // Matches the single BinaryWriter.Write(int) that Encode performs.
            return 4;
        }

        public static void Encode(System.IO.BinaryWriter toSend, IServerOperationMonitor serverOperationMonitor, ConnectionHandler ch)
        {
            if (ch.IsServer)
            {
                // On the server this cast needs an object that arrived as a proxy; a server-local
                // monitor object would fail here.
                ServerOperationMonitorProxy proxy = (ServerOperationMonitorProxy)serverOperationMonitor;
                toSend.Write(proxy.StubId);
            }
            else
            {
                // The factory wraps the client's monitor in a stub under whatever id the handler
                // assigns, and that id is what is sent.
                ServerOperationMonitorStub stub = (ServerOperationMonitorStub)ch.GetOrCreateStub(serverOperationMonitor, typeof(IServerOperationMonitor), delegate(int id) { return new ServerOperationMonitorStub(serverOperationMonitor, id, ch); });
                toSend.Write(stub.Id);
            }
        }

        public static IServerOperationMonitor Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            IServerOperationMonitor instance = null;
            int id = data.ReadInt32();
            if (ch.IsServer)
            {
                // Repeated ids go through GetOrCreateProxy with a factory that builds a new
                // ServerOperationMonitorProxy for this id.
                instance = (IServerOperationMonitor)ch.GetOrCreateProxy(id, delegate () { return new ServerOperationMonitorProxy(id, ch); });
            }
            else
            {
                // The client returns the very object it registered, not a copy.
                instance = (IServerOperationMonitor)ch.GetStub(id).Instance;
            }

            return instance;
        }
    }
}
