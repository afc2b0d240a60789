/*
 * Client-side receiver that holds a local INotifyAttribute object and runs calls that arrive from
 * its server-side proxy. Receive reads the module byte and a function id, then either hands a
 * reference release to the connection handler or decodes the argument and calls AttributeChanged.
 * Both calls give back an empty reply. The stub keeps a reference count that starts at 1 and is
 * lowered by the amounts the proxy sends.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Persisti
{
    internal class NotifyAttributeStub : IStub
    {
        private INotifyAttribute mInstance;
        private ConnectionHandler mConnection;
        private Int32 mReferenceCount = 1;

        internal NotifyAttributeStub(INotifyAttribute instance, int id, ConnectionHandler ch)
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
            // Every method id is marked for logging.
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream output = null;
            // The module byte is read only to move the reader on to the function id.
            ByteMarshaller.Decode(data.Reader, ch);
            var methodIdnumber = IntMarshaller.Decode(data.Reader, ch);
            FunctionID methodId=(FunctionID)methodIdnumber;
            switch (methodId)
            {
                case FunctionID.NOTIFYATTRIBUTE__ADD_REF:
                {
                    // The proxy raises its count locally and sends the total with REMOVE_REF, so
                    // an ADD_REF message is treated as fatal.
                    Dus.Fatal("ADD_REF should not occur!");
                    break;
                }
                case FunctionID.NOTIFYATTRIBUTE__REMOVE_REF:
                {
                    Int32 remCount = IntMarshaller.Decode(data.Reader, ch);
                    // The decrement goes through the connection handler, which receives this stub
                    // and the interface type.
                    DecreaseReferenceCountLocked(remCount);
                    output = ch.Allocate(0);
                    ch.Free(data);
                }
                break;

                case FunctionID.NOTIFYATTRIBUTE_ATTRIBUTE_CHANGED:
                {
                    // --- Unmarshal the in and inOut params. ---
                    NotifyAttributeData d = NotifyAttributeDataMarshaller.Decode(data.Reader, ch);

                    // The input buffer is released once the argument is decoded and before the
                    // user callback runs.
                    ch.Free(data);
                    // --- Perform the call. ---
                    mInstance.AttributeChanged(d);

                    // --- Marshal the return value, out params, and inOut params. ---
                    // The reply is empty, because the call has no result.
                    output = ch.Allocate(0);
                }
                break;
		
                default:
                {
                    Dus.Fatal("Unsupported method: " + methodIdnumber);
                    break;
                }
            }

            // Stays null only in the fatal branches.
            return output;
        }

        public void IncreaseReferenceCount()
        {
            // Not locked here, unlike the proxy's version.
            mReferenceCount++;
        }

        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            // For example, a count of 1 lowered by 3 gives -2, which fails this assert; the
            // remaining count is returned to the caller.
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }
		
        private void DecreaseReferenceCountLocked(int amount)
        {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(INotifyAttribute));
        }
    }
}
