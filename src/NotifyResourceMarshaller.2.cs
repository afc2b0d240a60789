using System.IO;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    public static class NotifyResourceMarshaller
    {
        /// <summary>
        /// On the wire this is only a 4-byte stub id.
        /// </summary>
        public static int SizeOf(INotifyResource value)
        {
            return 4;
        }

        public static void Encode(System.IO.BinaryWriter toSend, INotifyResource notifyResource, ConnectionHandler ch)
        {
            // The server holds proxies to callbacks created by the client, so it writes back the
            // stub id it was given. Passing a local object on the server makes the cast throw.
            if (ch.IsServer)
            {
                NotifyResourceProxy proxy = (NotifyResourceProxy)notifyResource;
                toSend.Write(proxy.StubId);
            }
            else
            {
                // On the client, the same instance reuses its stub, so each object has one id per
                // connection.
                NotifyResourceStub stub = (NotifyResourceStub)ch.GetOrCreateStub(notifyResource, typeof(INotifyResource), delegate(int id) { return new NotifyResourceStub(notifyResource, id, ch); });
                toSend.Write(stub.Id);
            }
        }

        public static INotifyResource Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            INotifyResource instance = null;
            int id = data.ReadInt32();
            // The server turns the id into a proxy and reuses an existing one for the same id. The
            // client looks up its own stub and gets back the original object.
            if (ch.IsServer)
            {
                instance = (INotifyResource)ch.GetOrCreateProxy(id, delegate () { return new NotifyResourceProxy(id, ch); });
            }
            else
            {
                instance = (INotifyResource)ch.GetStub(id).Instance;
            }

            return instance;
        }
    }
}
