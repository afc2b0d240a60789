using System;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.Runtime.CompilerServices;

namespace Ixvera.IFace.Persisti {
    internal class ServerOperationMonitorProxy: IServerOperationMonitor, IProxy
    {
        private Boolean mDisposed = false;
        /// <summary>
        /// The id of the client-side stub that this proxy addresses in every message.
        /// </summary>
        internal Int32 StubId { get; private set; }
        ConnectionHandler mConnectionHandler;
        public ConnectionHandler GetConnectionHandler()
        {
            return mConnectionHandler;
        }
        private Byte mModuleId;
        /// <summary>
        /// Begins at 1; each IncreaseReferenceCount adds one, and the total is returned to the stub
        /// on release.
        /// </summary>
        private Int32 mReferenceCount = 1;

        internal ServerOperationMonitorProxy(Int32 stubId, ConnectionHandler connectionHandler)
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            // Resolved once at construction and written as the second field of each message.
            mModuleId = mConnectionHandler.GetModuleId("persisti");
        }

        ~ServerOperationMonitorProxy()
        {
            try
            {
                if (!mDisposed)
                {
                    ReleaseReferences();
                }
            }
            catch (Exception)
            {
                // Swallow exception as dus disposes might already be released (test)
            }
        }

        public void ReleaseReferences()
        {
            // Marked before anything else, so a finalizer running later skips the release.
            mDisposed = true;

            // With no connection the stub is not told, but RemoveProxy still runs.
            if (mConnectionHandler.IsConnected)
            {
                // The 13 bytes cover the stub id and the count (8), the module byte (1) and the
                // function id (4).
                ByteStream callData = mConnectionHandler.Allocate(8 + 1 + 4);

                IntMarshaller.Encode(callData.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(callData.Writer, mModuleId, mConnectionHandler);
                IntMarshaller.Encode(callData.Writer, (Int32)FunctionID.SERVEROPERATIONMONITOR__REMOVE_REF, mConnectionHandler);
                IntMarshaller.Encode(callData.Writer, mReferenceCount, mConnectionHandler);

                ByteStream retVal = mConnectionHandler.Send(callData, true);
                mConnectionHandler.Free(retVal);
            }
            mConnectionHandler.RemoveProxy(StubId);
        }

        public void IncreaseReferenceCount()
        {
            // Locked on the proxy itself, so concurrent increases are not lost.
            lock(this)
            {
                mReferenceCount++;
            }
        }

        public void BackupCreated(Boolean success)
        {
            // 9 header bytes for the stub id, the module byte and the function id, plus the size
            // of the bool.
            int output_sz = 4 + 1 + 4;
            output_sz += BoolMarshaller.SizeOf(success);

            ByteStream callData = mConnectionHandler.Allocate(output_sz);
            IntMarshaller.Encode(callData.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(callData.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(callData.Writer, (Int32)FunctionID.SERVEROPERATIONMONITOR_BACKUP_CREATED, mConnectionHandler);

            BoolMarshaller.Encode(callData.Writer, success, mConnectionHandler);
            ByteStream retVal = mConnectionHandler.Send(callData, true);
            // The empty reply is only released; there is no result to decode.
            mConnectionHandler.Free(retVal);
            GC.KeepAlive(this); // Keep this alive until the result is received.
        }
    }
}
