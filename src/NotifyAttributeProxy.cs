using System;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;
using System.Runtime.CompilerServices;

namespace Ixvera.IFace.Persisti {
    internal class NotifyAttributeProxy: INotifyAttribute, IProxy
    {
        private Boolean mDisposed = false;
        /// <summary>
        /// Identifies the client-side stub that receives this proxy's calls.
        /// </summary>
        internal Int32 StubId { get; private set; }
        ConnectionHandler mConnectionHandler;
        public ConnectionHandler GetConnectionHandler()
        {
            return mConnectionHandler;
        }
        private Byte mModuleId;
        /// <summary>
        /// Starts at 1 for the proxy's creation and is raised through IncreaseReferenceCount; the
        /// total is handed back in ReleaseReferences.
        /// </summary>
        private Int32 mReferenceCount = 1;

        internal NotifyAttributeProxy(Int32 stubId, ConnectionHandler connectionHandler)
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            // Looked up once by name and written into every outgoing message.
            mModuleId = mConnectionHandler.GetModuleId("persisti");
        }

        ~NotifyAttributeProxy()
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
            // Set first, so the finalizer does not release a second time after an explicit call.
            mDisposed = true;

            // When the connection is down no message is sent, but the proxy is still removed from
            // the handler below.
            if (mConnectionHandler.IsConnected)
            {
                // The 13 bytes are 8 for the stub id and the count, 1 for the module byte and 4
                // for the function id.
                ByteStream callData = mConnectionHandler.Allocate(8 + 1 + 4);

                IntMarshaller.Encode(callData.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(callData.Writer, mModuleId, mConnectionHandler);
                IntMarshaller.Encode(callData.Writer, (Int32)FunctionID.NOTIFYATTRIBUTE__REMOVE_REF, mConnectionHandler);
                // Sends the accumulated count so that the stub can drop all of them in one step.
                IntMarshaller.Encode(callData.Writer, mReferenceCount, mConnectionHandler);

                ByteStream retVal = mConnectionHandler.Send(callData, true);
                mConnectionHandler.Free(retVal);
            }
            mConnectionHandler.RemoveProxy(StubId);
        }

        public void IncreaseReferenceCount()
        {
            lock(this)
            {
                mReferenceCount++;
            }
        }

        public void AttributeChanged(NotifyAttributeData data)
        {
            // The 9-byte header holds the stub id, the module byte and the function id; the
            // argument size is added to it.
            int output_sz = 4 + 1 + 4;
            output_sz += NotifyAttributeDataMarshaller.SizeOf(data);

            ByteStream callData = mConnectionHandler.Allocate(output_sz);
            IntMarshaller.Encode(callData.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(callData.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(callData.Writer, (Int32)FunctionID.NOTIFYATTRIBUTE_ATTRIBUTE_CHANGED, mConnectionHandler);

            NotifyAttributeDataMarshaller.Encode(callData.Writer, data, mConnectionHandler);
            ByteStream retVal = mConnectionHandler.Send(callData, true);
            // The reply is freed without being read, because AttributeChanged returns nothing.
            mConnectionHandler.Free(retVal);
            GC.KeepAlive(this); // Keep this alive until the result is received.
        }
    }
}
