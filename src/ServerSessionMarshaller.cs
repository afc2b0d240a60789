/*
 * Converts IServerSession references to and from a 4-byte stub id. On a client the value must be a
 * ServerSessionProxy, and its id is written; on a server the handler finds or creates a
 * ServerSessionStub for the instance. Decode does the reverse: a client gets a shared proxy for
 * the id, and a server gets back the stub's real instance.
 */
using System.IO;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
    public static class ServerSessionMarshaller
    {
        public static int SizeOf(IServerSession value)
        {
            // Fixed at 4 for any value, matching the single int that Encode writes.
            return sizeof(int);
        }
        public static void Encode(BinaryWriter toSend, IServerSession serverSession, ConnectionHandler ch)
        {
            if (!ch.IsServer)
            {
                ServerSessionProxy serverSessionProxy = (ServerSessionProxy)serverSession;

                toSend.Write(serverSessionProxy.StubId);
                return;
            }
            ServerSessionStub serverSessionStub = (ServerSessionStub)ch.GetOrCreateStub(serverSession, typeof(IServerSession), (int id) => { return new ServerSessionStub(serverSession, id, ch); });

            toSend.Write(serverSessionStub.Id);
        }

        public static IServerSession Decode(BinaryReader data, ConnectionHandler ch)
        {
            IServerSession retVal = null;

            int stubId = data.ReadInt32();

            if (!ch.IsServer)
            {
                retVal = (IServerSession)ch.GetOrCreateProxy(stubId, () => { return new ServerSessionProxy(stubId, ch); });
            }
            else
            {
                retVal = (IServerSession)ch.GetStub(stubId).Instance;
            }

            return retVal;
        }
    }
} /* namespace Ixvera.IFace.Persisti */
