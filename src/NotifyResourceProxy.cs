using System;
using Ixvera.Proglibs.Ipc2;


namespace Ixvera.IFace.Persisti {
/// <summary>
/// Class containing all the methods on the proxy side that are needed for the remote procedure call to the stub side.
/// </summary>
/// @ingroup group_persisti_cs2_proxies
internal class NotifyResourceProxy : INotifyResource, IProxy
{


/// <summary>
/// Initializes a new instance of the NotifyResourceProxy class.
/// </summary>
internal NotifyResourceProxy(int stubId, ConnectionHandler connectionHandler)
{
  StubId = stubId;

  mConnectionHandler = connectionHandler;
  mModuleId = mConnectionHandler.GetModuleId("persisti");
}

/// <summary>
/// Destructor
/// </summary>
~NotifyResourceProxy()
{
  // Exceptions are swallowed because a finalizer that throws would end the process, and the
  // connection may already be gone.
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

/// <summary>
/// The id of the stub corresponding to this proxy.
/// </summary>
internal int StubId
{
  get; private set;
}


/// <summary>
/// Releases the references of the corresponding stub and removes the reference from the pool.
/// </summary>
public void ReleaseReferences()
{
  // Set first so the finalizer does not release a second time after an explicit call.
  mDisposed = true;
  // With the connection lost there is no stub left to notify, but the proxy is still dropped from
  // the local pool.
  if (mConnectionHandler.IsConnected == true)
  {
    // 13 bytes: stub id 4 + module id 1 + function id 4 + reference count 4.
    ByteStream request = mConnectionHandler.Allocate(13);
    IntMarshaller.Encode(request.Writer, StubId, mConnectionHandler);
    ByteMarshaller.Encode(request.Writer, mModuleId, mConnectionHandler);
    IntMarshaller.Encode(request.Writer, (int)FunctionID.NOTIFYRESOURCE__REMOVE_REF, mConnectionHandler);
    // Sends every reference held, so the stub drops them all in one request.
    IntMarshaller.Encode(request.Writer, mReferenceCount, mConnectionHandler);

    ByteStream response = mConnectionHandler.Send(request, true);
    mConnectionHandler.Free(response);
  }

  mConnectionHandler.RemoveProxy(StubId);
}


/// <summary>
/// Increase reference count for this proxy.
/// </summary>
public void IncreaseReferenceCount()
{
  lock (this)
  {
    mReferenceCount++;
  }
}


/// <summary>
/// Returns connection handler
/// </summary>
/// \return ConnectionHandler
public ConnectionHandler GetConnectionHandler()
{
  return mConnectionHandler;
}


/// <summary>
/// Notification of resource changes.
/// <param name="data">Notification data.</param>
/// </summary>
public void ResourceChanged(NotifyResourceData data)
{
  // Header of 9 bytes: stub id 4 + module id 1 + function id 4.
  int msgSize = 9;

  msgSize += NotifyResourceDataMarshaller.SizeOf(data);

  ByteStream request = mConnectionHandler.Allocate(msgSize);
  IntMarshaller.Encode(request.Writer, StubId, mConnectionHandler);
  ByteMarshaller.Encode(request.Writer, mModuleId, mConnectionHandler);
  IntMarshaller.Encode(request.Writer, (int)FunctionID._NOTIFYRESOURCE_RESOURCECHANGED, mConnectionHandler);

  NotifyResourceDataMarshaller.Encode(request.Writer, data, mConnectionHandler);

  ByteStream response = mConnectionHandler.Send(request, true);
  mConnectionHandler.Free(response);
  // Keeps the proxy from being finalized, which would release the stub references, while the call
  // is still in progress.
  GC.KeepAlive(this);
}


// FunctionID must be unique together with interface NotifyResource
private enum FunctionID
{
 _NOTIFYRESOURCE_RESOURCECHANGED = 72
,NOTIFYRESOURCE__REMOVE_REF = 70
}

/// <summary>
/// Counts the number of smart pointers referencing this proxy
/// </summary>
private int mReferenceCount = 1; // Initialized when created
private bool mDisposed;
private ConnectionHandler mConnectionHandler;
private byte mModuleId;
}

} // namespace
