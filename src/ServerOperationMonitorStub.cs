/*
 * Client-side receiver that holds a local IServerOperationMonitor and runs calls that arrive from
 * its server-side proxy. Receive reads past the module byte, takes the function id and then either
 * passes a reference release to the connection handler or decodes the success flag and calls
 * BackupCreated. Both paths give an empty reply buffer. Its reference count starts at 1 and is
 * reduced by the amounts the proxy sends.
 */
using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Persisti
{
    internal class ServerOperationMonitorStub : IStub
    {
        private IServerOperationMonitor mInstance;
        private ConnectionHandler mConnection;
        private Int32 mReferenceCount = 1;

        internal ServerOperationMonitorStub(IServerOperationMonitor instance, int id, ConnectionHandler ch)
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
            // Returns true regardless of the method id, so every call is eligible for logging.
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream output = null;
            // Only advances the reader; the module byte itself is not checked.
            ByteMarshaller.Decode(data.Reader, ch);
            var methodIdnumber = IntMarshaller.Decode(data.Reader, ch);
            FunctionID methodId=(FunctionID)methodIdnumber;
            switch (methodId)
            {
                case FunctionID.SERVEROPERATIONMONITOR__ADD_REF:
                {
                    // The proxy never sends ADD_REF, because it raises its count locally and
                    // reports the total with REMOVE_REF.
                    Dus.Fatal("ADD_REF should not occur!");
                    break;
                }
                case FunctionID.SERVEROPERATIONMONITOR__REMOVE_REF:
                {
                    Int32 remCount = IntMarshaller.Decode(data.Reader, ch);
                    // Hands this stub, the amount and the interface type to the connection
                    // handler.
                    DecreaseReferenceCountLocked(remCount);
                    output = ch.Allocate(0);
                    ch.Free(data);
                }
                break;

                case FunctionID.SERVEROPERATIONMONITOR_BACKUP_CREATED:
                {
                    // --- Unmarshal the in and inOut params. ---
                    Boolean success = BoolMarshaller.Decode(data.Reader, ch);

                    // Freed after the flag is decoded and before the monitor is called, so the
                    // callback never sees the input buffer.
                    ch.Free(data);
                    // --- Perform the call. ---
                    mInstance.BackupCreated(success);

                    // --- Marshal the return value, out params, and inOut params. ---
                    // Empty reply, so the caller's blocking Send can return.
                    output = ch.Allocate(0);
                }
                break;
		
                default:
                {
                    Dus.Fatal("Unsupported method: " + methodIdnumber);
                    break;
                }
            }

            // Null only after a fatal branch.
            return output;
        }

        public void IncreaseReferenceCount()
        {
            // A plain increment, with no lock, unlike the proxy.
            mReferenceCount++;
        }

        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            // For example, a count of 2 lowered by 2 returns 0; a larger amount makes the count
            // negative and trips this assert.
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }
		
        private void DecreaseReferenceCountLocked(int amount)
        {
            // The change goes through the connection handler rather than the stub itself, and the
            // handler is given the interface type.
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(IServerOperationMonitor));
        }
    }
}
