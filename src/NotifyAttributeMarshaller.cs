/*
 * Sends an INotifyAttribute callback object across the connection as a four-byte id. A client
 * registers its local object as a stub and sends the stub id. The server turns that id into a
 * proxy whose calls go back to the client. When the server passes a proxy back, it sends the
 * proxy's stub id, and the client resolves that id to its original object.
 */
using System.IO;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    public static class NotifyAttributeMarshaller
    {
        public static int SizeOf(INotifyAttribute value)
        {
            // The id is written with BinaryWriter.Write(int), which is always four bytes.
            return 4;
        }

        public static void Encode(System.IO.BinaryWriter toSend, INotifyAttribute notifyAttribute, ConnectionHandler ch)
        {
            if (ch.IsServer)
            {
                // On the server an INotifyAttribute here has to be a proxy that came from the
                // client, because the cast needs a NotifyAttributeProxy to read its StubId.
                NotifyAttributeProxy proxy = (NotifyAttributeProxy)notifyAttribute;
                toSend.Write(proxy.StubId);
            }
            else
            {
                // The handler receives a factory that wraps the local object in a
                // NotifyAttributeStub under the id the handler supplies.
                NotifyAttributeStub stub = (NotifyAttributeStub)ch.GetOrCreateStub(notifyAttribute, typeof(INotifyAttribute), delegate(int id) { return new NotifyAttributeStub(notifyAttribute, id, ch); });
                toSend.Write(stub.Id);
            }
        }

        public static INotifyAttribute Decode(System.IO.BinaryReader data, ConnectionHandler ch)
        {
            INotifyAttribute instance = null;
            int id = data.ReadInt32();
            if (ch.IsServer)
            {
                instance = (INotifyAttribute)ch.GetOrCreateProxy(id, delegate () { return new NotifyAttributeProxy(id, ch); });
            }
            else
            {
                // The client turns the id back into the object it registered earlier.
                instance = (INotifyAttribute)ch.GetStub(id).Instance;
            }

            return instance;
        }
    }
}
