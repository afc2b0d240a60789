/*
 * Client-side receiver that holds a local INotifyResource object and runs calls that arrive from
 * its server-side proxy. Receive skips the module byte, reads the function id and dispatches on
 * it. REMOVE_REF lowers the reference count through the connection handler. RESOURCE_CHANGED
 * decodes a NotifyResourceData and passes it to ResourceChanged. The stub's reference count starts
 * at 1 and is lowered only by the amounts that arrive.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Persisti
{
    internal class NotifyResourceStub : IStub
    {
        private INotifyResource mInstance;
        private ConnectionHandler mConnection;
        private Int32 mReferenceCount = 1;

        internal NotifyResourceStub(INotifyResource instance, int id, ConnectionHandler ch)
        {
            mInstance=instance;
            mConnection = ch;
            Id = id;
        }

        public int Id
        {
            get;
            private set;
        }

        public object Instance
        {
            get
            {
                return mInstance;
            }
        }

        public bool LogCall(int methodId)
        {
            // Logging is requested for every method id.
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream output = null;
            // The value is discarded; reading it only positions the reader at the function id.
            ByteMarshaller.Decode(data.Reader, ch);
            var methodIdnumber = IntMarshaller.Decode(data.Reader, ch);
            FunctionID methodId=(FunctionID)methodIdnumber;
            switch (methodId)
            {
                case FunctionID.NOTIFYRESOURCE__ADD_REF:
                {
                    // Reference increases are counted on the proxy side and sent in one
                    // REMOVE_REF, so ADD_REF is fatal here.
                    Dus.Fatal("ADD_REF should not occur!");
                    break;
                }
                case FunctionID.NOTIFYRESOURCE__REMOVE_REF:
                {
                    // The number of references the proxy is giving up, which it may send all at
                    // once.
                    Int32 remCount = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(remCount);
                    output = ch.Allocate(0);
                    // The input is freed after the count is read, and the reply buffer is already
                    // allocated.
                    ch.Free(data);
                }
                break;

                case FunctionID.NOTIFYRESOURCE_RESOURCE_CHANGED:
                {
                    // --- Unmarshal the in and inOut params. ---
                    NotifyResourceData d = NotifyResourceDataMarshaller.Decode(data.Reader, ch);

                    // All arguments are decoded by now, so the buffer can be released before the
                    // callback runs.
                    ch.Free(data);
                    // --- Perform the call. ---
                    mInstance.ResourceChanged(d);

                    // --- Marshal the return value, out params, and inOut params. ---
                    // The reply is empty because the call returns nothing, but a buffer is still
                    // needed to complete the round trip.
                    output = ch.Allocate(0);
                }
                break;
		
                default:
                {
                    Dus.Fatal("Unsupported method: " + methodIdnumber);
                    break;
                }
            }

            // Null only when a fatal branch was taken.
            return output;
        }

        public void IncreaseReferenceCount()
        {
            mReferenceCount++;
        }

        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            // The caller gets the remaining count, e.g. 3 lowered by 2 returns 1; if it drops
            // below zero, the assert fires.
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }
		
        private void DecreaseReferenceCountLocked(int amount)
        {
            // Routed through the connection, which receives this stub and the interface type.
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(INotifyResource));
        }
    }
}
