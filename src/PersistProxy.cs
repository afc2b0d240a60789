using System;
using System.Collections.Concurrent;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
  internal class PersistProxy : IPersist, IProxy
  {
    bool mDisposed = false;
    ConnectionHandler mConnectionHandler = null;
    byte mModuleId = 0;

    internal int StubId { get; private set; }
    private int mReferenceCount = 1;

    internal PersistProxy(int stubId, ConnectionHandler connectionHandler)
    {
      StubId = stubId;
      mConnectionHandler = connectionHandler;
      mModuleId = mConnectionHandler.GetModuleId("persisti");
    }
    
    /// <summary>
    /// Exceptions are swallowed here because one escaping a finalizer would end the process.
    /// mDisposed stops a second release after an explicit ReleaseReferences call.
    /// </summary>
    ~PersistProxy()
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
      }
    }

    public void ReleaseReferences()
    {
      mDisposed = true;

      // forward release, if server already terminated don't send it!
      if (mConnectionHandler.IsConnected)
      {
        // The 13 bytes are stub id (4) + module id (1) + fixed method id (4) + reference count
        // (4). If the connection is down nothing is sent, but the proxy is still removed locally.
        ByteStream toSend = mConnectionHandler.Allocate(13);
        IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
        ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
        IntMarshaller.Encode(toSend.Writer, 1, mConnectionHandler);
        IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);

        ByteStream received = mConnectionHandler.Send(toSend, true);

        mConnectionHandler.Free(received);
      }

      mConnectionHandler.RemoveProxy(StubId);
    }

    public void IncreaseReferenceCount()
    {
      lock(this)
        mReferenceCount++;
    }

    public ConnectionHandler GetConnectionHandler()
    {
      return mConnectionHandler;
    }
    public IServerSession RegisterClient(string name)
    {

      int messageSize = 9;
      messageSize += StringMarshaller.SizeOf(name);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.PERSIST_REGISTER_CLIENT, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, name, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'Persist.RegisterClient' has a return value or out params!");

      IServerSession retVal = ServerSessionMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
  }
}
