using System;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.Runtime.CompilerServices;

namespace Ixvera.IFace.Persisti {
    internal class NotifyResourceProxy: INotifyResource, IProxy
    {
        private Boolean mDisposed = false;
        internal Int32 StubId { get; private set; }
        ConnectionHandler mConnectionHandler;
        public ConnectionHandler GetConnectionHandler()
        {
            return mConnectionHandler;
        }
        private Byte mModuleId;
        private Int32 mReferenceCount = 1;

        internal NotifyResourceProxy(Int32 stubId, ConnectionHandler connectionHandler)
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            mModuleId = mConnectionHandler.GetModuleId("persisti");
        }

        /// <summary>
        /// The finalizer releases the remote stub if nobody called ReleaseReferences. Exceptions
        /// are swallowed because the connection may already be torn down at finalization time.
        /// </summary>
        ~NotifyResourceProxy()
        {
            try
            {
                if (!mDisposed)
                {
                    ReleaseReferences();
                }
            }
            catch (Exception e)
            {
                // Swallow exception as dus disposes might already be released (test)
            }
        }

        /// <summary>
        /// The flag is set first so that the finalizer does not send a second release.
        /// </summary>
        public void ReleaseReferences()
        {
            mDisposed = true;

            if (mConnectionHandler.IsConnected)
            {
                // The message holds the stub id, module byte, method id and count, which is
                // 4+1+4+4 bytes. The extra 4 over-allocated bytes do not change the content.
                ByteStream callData = mConnectionHandler.Allocate(8 + 1 + 4);

                IntMarshaller.Encode(callData.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(callData.Writer, mModuleId, mConnectionHandler);
                IntMarshaller.Encode(callData.Writer, (Int32)FunctionID.NOTIFYRESOURCE__REMOVE_REF, mConnectionHandler);
                // Sends every reference this proxy accumulated, so the stub can subtract them in
                // one step.
                IntMarshaller.Encode(callData.Writer, mReferenceCount, mConnectionHandler);

                ByteStream retVal = mConnectionHandler.Send(callData, true);
                mConnectionHandler.Free(retVal);
            }
            // The proxy is removed from the handler even when disconnected, so a later Decode of
            // the same id creates a new proxy.
            mConnectionHandler.RemoveProxy(StubId);
        }

        public void IncreaseReferenceCount()
        {
            lock(this)
            {
                mReferenceCount++;
            }
        }

        public void ResourceChanged(NotifyResourceData data)
        {
            // The header is stub id (4), module byte (1) and method id (4), followed by the
            // payload.
            int output_sz = 4 + 1 + 4;
            output_sz += NotifyResourceDataMarshaller.SizeOf(data);

            ByteStream callData = mConnectionHandler.Allocate(output_sz);
            IntMarshaller.Encode(callData.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(callData.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(callData.Writer, (Int32)FunctionID.NOTIFYRESOURCE_RESOURCE_CHANGED, mConnectionHandler);

            NotifyResourceDataMarshaller.Encode(callData.Writer, data, mConnectionHandler);
            ByteStream retVal = mConnectionHandler.Send(callData, true);
            mConnectionHandler.Free(retVal);
            // Without this, the object could be collected during Send and its finalizer could
            // release the stub mid-call.
            GC.KeepAlive(this); // Keep this alive until the result is received.
        }
    }
}
