using System;
using System.Collections.Concurrent;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
  internal class ServerSessionProxy : IServerSession, IProxy
  {
    bool mDisposed = false;
    ConnectionHandler mConnectionHandler = null;
    byte mModuleId = 0;

    internal int StubId { get; private set; }
    /// <summary>
    /// Starts at 1. IncreaseReferenceCount adds to it under a lock on this object, and
    /// ReleaseReferences sends the total.
    /// </summary>
    private int mReferenceCount = 1;

    internal ServerSessionProxy(int stubId, ConnectionHandler connectionHandler)
    {
      StubId = stubId;
      mConnectionHandler = connectionHandler;
      mModuleId = mConnectionHandler.GetModuleId("persisti");
    }
    
    /// <summary>
    /// A finalizer must not let an exception escape, since that ends the process, so any failure
    /// while releasing is ignored.
    /// </summary>
    ~ServerSessionProxy()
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
      // Set first so that the finalizer, which checks this flag, does not release the same
      // references again.
      mDisposed = true;

      // forward release, if server already terminated don't send it!
      if (mConnectionHandler.IsConnected)
      {
        // The 13 bytes are stub id (4) + module id (1) + fixed method id (4) + reference count
        // (4). Nothing is sent once the connection is gone, but the proxy is removed from the
        // handler either way.
        ByteStream toSend = mConnectionHandler.Allocate(13);
        IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
        ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
        IntMarshaller.Encode(toSend.Writer, 4, mConnectionHandler);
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
    public void UnregisterClient()
    {
      // Only the 9-byte header is sent. The stub replies with an empty buffer, so the reply is
      // freed without being read.
      int messageSize = 9;
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_UNREGISTER_CLIENT, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);


      mConnectionHandler.Free(received);
      // KeepAlive keeps this proxy reachable until the reply has been handled, so its finalizer
      // cannot release the server stub while the call is in flight.
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
    }
    public IResource GetRoot()
    {
      // There are no arguments, so the message is just the 9-byte header. The reply carries only
      // the root resource reference.
      int messageSize = 9;
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_GET_ROOT, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetRoot' has a return value or out params!");

      IResource retVal = ResourceMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
    public IResource GetResourceByPath(string resourcePath, out bool success)
    {

      // The size is the header plus the path as a length-prefixed UTF-8 string; for example, the
      // path "a/b" gives 9 + 4 + 3 = 16 bytes.
      int messageSize = 9;
      messageSize += StringMarshaller.SizeOf(resourcePath);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_GET_RESOURCE_BY_PATH, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, resourcePath, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetResourceByPath' has a return value or out params!");

      // The resource is decoded before success because the stub encodes them in that order.
      // Swapping the two reads would misread both values.
      IResource retVal = ResourceMarshaller.Decode(received.Reader, mConnectionHandler);
      success = BoolMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
    public IResource GetResourceByUniqueIdentifier(int uniqueId, out bool success)
    {

      // 13 bytes: the 9-byte header plus the 4-byte uniqueId. The reply is decoded as in
      // GetResourceByPath, resource first and then the success flag.
      int messageSize = 9;
      messageSize += IntMarshaller.SizeOf(uniqueId);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_GET_RESOURCE_BY_UNIQUE_IDENTIFIER, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, uniqueId, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetResourceByUniqueIdentifier' has a return value or out params!");

      IResource retVal = ResourceMarshaller.Decode(received.Reader, mConnectionHandler);
      // success is the trailing byte written by BoolMarshaller, and any nonzero value reads as
      // true.
      success = BoolMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
    public string GetStringAttributeByPath(string idPath, out bool success)
    {

      // The message is the header plus the length-prefixed UTF-8 idPath. The reply is a
      // length-prefixed string followed by one success byte.
      int messageSize = 9;
      messageSize += StringMarshaller.SizeOf(idPath);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, idPath, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetStringAttributeByPath' has a return value or out params!");

      // StringMarshaller reads the 4-byte length and then that many UTF-8 bytes, so the success
      // byte starts right after them.
      string retVal = StringMarshaller.Decode(received.Reader, mConnectionHandler);
      success = BoolMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
    public bool SetStringAttributeByPath(string idPath, string attrValue)
    {

      // Two strings, each with its own 4-byte length prefix; for example, idPath "a/b" and
      // attrValue "xy" give 9 + (4+3) + (4+2) = 22 bytes. Nothing comes back but the one-byte
      // result.
      int messageSize = 9;
      messageSize += StringMarshaller.SizeOf(idPath);
      messageSize += StringMarshaller.SizeOf(attrValue);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, idPath, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, attrValue, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.SetStringAttributeByPath' has a return value or out params!");

      // The single reply byte is the server method's bool result, and any nonzero value reads as
      // true.
      bool retVal = BoolMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
    public string GetStringAttributeByPathUnconverted(string idPath, out bool success)
    {

      // Same message layout and reply order as GetStringAttributeByPath; only the FunctionID
      // differs, which makes the server call the unconverted variant.
      int messageSize = 9;
      messageSize += StringMarshaller.SizeOf(idPath);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, idPath, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.GetStringAttributeByPathUnconverted' has a return value or out params!");

      string retVal = StringMarshaller.Decode(received.Reader, mConnectionHandler);
      success = BoolMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
    public bool SetStringAttributeByPathUnconverted(string idPath, string attrValue)
    {

      // Same layout as SetStringAttributeByPath, sent under a different FunctionID. The reply is
      // one bool byte.
      int messageSize = 9;
      messageSize += StringMarshaller.SizeOf(idPath);
      messageSize += StringMarshaller.SizeOf(attrValue);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, idPath, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, attrValue, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.SetStringAttributeByPathUnconverted' has a return value or out params!");

      bool retVal = BoolMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
    public void CreateBackupFile(string filename, IServerOperationMonitor resultMonitor)
    {

      // The message is the header, the length-prefixed filename, and resultMonitor as encoded by
      // ServerOperationMonitorMarshaller. The stub answers with an empty buffer, so nothing is
      // decoded.
      int messageSize = 9;
      messageSize += StringMarshaller.SizeOf(filename);
      messageSize += ServerOperationMonitorMarshaller.SizeOf(resultMonitor);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_CREATE_BACKUP_FILE, mConnectionHandler);
      StringMarshaller.Encode(toSend.Writer, filename, mConnectionHandler);
      ServerOperationMonitorMarshaller.Encode(toSend.Writer, resultMonitor, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);


      mConnectionHandler.Free(received);
      // Both the monitor and this proxy stay reachable until the reply has been freed, so neither
      // can be collected during the call.
      GC.KeepAlive(resultMonitor);      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
    }
    public IResource CreateResource(int id, ResourceProperties properties, out bool success)
    {

      // The message is the header, the 4-byte id, and then properties as sized and written by
      // ResourcePropertiesMarshaller. The reply is a resource reference followed by the success
      // byte.
      int messageSize = 9;
      messageSize += IntMarshaller.SizeOf(id);
      messageSize += ResourcePropertiesMarshaller.SizeOf(properties);
      ByteStream toSend = mConnectionHandler.Allocate(messageSize);
      IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
      ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SERVERSESSION_CREATE_RESOURCE, mConnectionHandler);
      IntMarshaller.Encode(toSend.Writer, id, mConnectionHandler);
      ResourcePropertiesMarshaller.Encode(toSend.Writer, properties, mConnectionHandler);

      ByteStream received = mConnectionHandler.Send(toSend, true);

      // Unrecoverable state
      Dus.Assert(received != null, "The connection was lost unexpectedly during method call but 'ServerSession.CreateResource' has a return value or out params!");

      // The read order, resource then success, mirrors the stub's CREATE_RESOURCE branch.
      IResource retVal = ResourceMarshaller.Decode(received.Reader, mConnectionHandler);
      success = BoolMarshaller.Decode(received.Reader, mConnectionHandler);

      mConnectionHandler.Free(received);
      GC.KeepAlive(this); // this is only for IpcTest, that performs a Gargabe Collector call
      return retVal;
    }
  }
}
