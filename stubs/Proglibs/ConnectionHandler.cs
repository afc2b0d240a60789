// Replacement for the Ixvera.Proglibs.Ipc2 transport library, which can't be had: one end of a TCP
// connection, with the stubs it serves and the proxies it holds.
//
// Every message crosses as a frame: payload length (4), kind (1: request or reply), call id (4),
// payload. A request's payload starts with the stub id; its reply carries the same call id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ixvera.Proglibs.Ipc2
{
  public class ConnectionHandler
  {
    /// <summary>
    /// The id a null reference crosses as; it decodes back to null.
    /// </summary>
    private const int NULL_ID = -1;
    private const byte REQUEST = 0;
    private const byte REPLY = 1;
    private const int FRAME_HEADER_SIZE = 9;

    private TcpClient mClient;
    private NetworkStream mStream;
    private List<string> mModuleNames;
    private Action<ConnectionHandler> mClosed;
    private volatile bool mConnected = true;

    private object mSendLock = new object();
    private Dictionary<int, TaskCompletionSource<byte[]>> mPendingCalls = new Dictionary<int, TaskCompletionSource<byte[]>>();
    private int mNextCallId = 0;

    private Dictionary<int, IStub> mStubs = new Dictionary<int, IStub>();
    private Dictionary<Type, Dictionary<object, IStub>> mStubsByType = new Dictionary<Type, Dictionary<object, IStub>>();
    private int mNextStubId = 0;

    /// <summary>
    /// Proxies are held weakly, so one that nobody uses any more is collected and its finalizer
    /// releases its stub.
    /// </summary>
    private Dictionary<int, WeakReference<IProxy>> mProxies = new Dictionary<int, WeakReference<IProxy>>();

    internal ConnectionHandler(TcpClient client, bool isServer, List<string> moduleNames, Action<ConnectionHandler> closed)
    {
      mClient = client;
      mClient.NoDelay = true;
      mStream = client.GetStream();
      IsServer = isServer;
      mModuleNames = moduleNames;
      mClosed = closed;
    }

    public bool IsServer { get; private set; }

    public bool IsConnected { get { return mConnected; } }

    internal void Start()
    {
      Thread reader = new Thread(ReadFrames);
      reader.IsBackground = true;
      reader.Name = IsServer ? "Ipc2 server reader" : "Ipc2 client reader";
      reader.Start();
    }

    //--{{{ Buffers
    public ByteStream Allocate(int size)
    {
      return new ByteStream(size);
    }

    public void Free(ByteStream stream)
    {
      if (stream != null)
      {
        stream.Dispose();
      }
    }
    //--}}}

    //--{{{ Calls
    /// <summary>
    /// Sends a request and waits for its reply. Returns null when the connection is lost. The flag
    /// only says whether the call may be logged, and nothing is logged here.
    /// </summary>
    public ByteStream Send(ByteStream stream, bool logCall)
    {
      TaskCompletionSource<byte[]> reply = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
      int callId;
      lock (mPendingCalls)
      {
        if (!mConnected)
        {
          return null;
        }
        callId = ++mNextCallId;
        mPendingCalls[callId] = reply;
      }
      byte[] payload = stream.ToArray();
      Free(stream);
      WriteFrame(REQUEST, callId, payload);

      byte[] received = reply.Task.Result;
      return received == null ? null : new ByteStream(received);
    }

    private void WriteFrame(byte kind, int callId, byte[] payload)
    {
      byte[] frame = new byte[FRAME_HEADER_SIZE + payload.Length];
      BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), payload.Length);
      frame[4] = kind;
      BitConverter.TryWriteBytes(new Span<byte>(frame, 5, 4), callId);
      payload.CopyTo(frame, FRAME_HEADER_SIZE);
      try
      {
        lock (mSendLock)
        {
          mStream.Write(frame, 0, frame.Length);
        }
      }
      catch (Exception e) when (e is IOException || e is ObjectDisposedException)
      {
        Close();
      }
    }

    /// <summary>
    /// Runs on the connection's own thread. Replies wake their callers; each request runs on a
    /// thread of its own, so a call-back can cross while a caller waits.
    /// </summary>
    private void ReadFrames()
    {
      byte[] header = new byte[FRAME_HEADER_SIZE];
      try
      {
        while (true)
        {
          mStream.ReadExactly(header, 0, FRAME_HEADER_SIZE);
          int length = BitConverter.ToInt32(header, 0);
          byte kind = header[4];
          int callId = BitConverter.ToInt32(header, 5);
          byte[] payload = new byte[length];
          mStream.ReadExactly(payload, 0, length);

          if (kind == REPLY)
          {
            TaskCompletionSource<byte[]> reply;
            lock (mPendingCalls)
            {
              mPendingCalls.Remove(callId, out reply);
            }
            if (reply != null)
            {
              reply.TrySetResult(payload);
            }
          }
          else
          {
            Thread worker = new Thread(() => Dispatch(callId, payload));
            worker.IsBackground = true;
            worker.Start();
          }
        }
      }
      catch (Exception)
      {
        // The peer closed the connection, or this end did.
      }
      Close();
    }

    /// <summary>
    /// A request whose stub is unknown or throws closes the connection.
    /// </summary>
    private void Dispatch(int callId, byte[] payload)
    {
      try
      {
        ByteStream data = new ByteStream(payload);
        int stubId = data.Reader.ReadInt32();
        ByteStream reply = GetStub(stubId).Receive(data, this);
        byte[] replyPayload = reply.ToArray();
        Free(reply);
        WriteFrame(REPLY, callId, replyPayload);
      }
      catch (Exception)
      {
        Close();
      }
    }

    /// <summary>
    /// Closes the connection; every caller still waiting gets null.
    /// </summary>
    internal void Close()
    {
      List<TaskCompletionSource<byte[]>> waiting;
      lock (mPendingCalls)
      {
        if (!mConnected)
        {
          return;
        }
        mConnected = false;
        waiting = new List<TaskCompletionSource<byte[]>>(mPendingCalls.Values);
        mPendingCalls.Clear();
      }
      mClient.Close();
      foreach (TaskCompletionSource<byte[]> reply in waiting)
      {
        reply.TrySetResult(null);
      }
      if (mClosed != null)
      {
        mClosed(this);
      }
    }
    //--}}}

    /// <summary>
    /// The index of the module in the list both ends were given.
    /// </summary>
    public byte GetModuleId(string name)
    {
      return (byte)mModuleNames.IndexOf(name);
    }

    //--{{{ Stubs
    /// <summary>
    /// The same instance reuses its stub for the type and raises its count; a null instance gets a
    /// stub with the reserved id that is not kept.
    /// </summary>
    public IStub GetOrCreateStub(object instance, Type type, Func<int, IStub> factory)
    {
      if (instance == null)
      {
        return factory(NULL_ID);
      }
      lock (mStubs)
      {
        Dictionary<object, IStub> stubs;
        if (!mStubsByType.TryGetValue(type, out stubs))
        {
          stubs = new Dictionary<object, IStub>(ReferenceEqualityComparer.Instance);
          mStubsByType[type] = stubs;
        }
        IStub stub;
        if (stubs.TryGetValue(instance, out stub))
        {
          stub.IncreaseReferenceCount();
          return stub;
        }
        stub = factory(mNextStubId++);
        mStubs[stub.Id] = stub;
        stubs[instance] = stub;
        return stub;
      }
    }

    public IStub GetStub(int id)
    {
      lock (mStubs)
      {
        IStub stub;
        mStubs.TryGetValue(id, out stub);
        return stub;
      }
    }

    /// <summary>
    /// Drops the stub when its count reaches zero.
    /// </summary>
    public void DecreaseStubReferenceCount(IStub stub, int amount, Type type)
    {
      lock (mStubs)
      {
        if (stub.DecreaseReferenceCount(amount) == 0)
        {
          mStubs.Remove(stub.Id);
          mStubsByType[type].Remove(stub.Instance);
        }
      }
    }
    //--}}}

    //--{{{ Proxies
    /// <summary>
    /// A known id reuses its live proxy and raises its count; the reserved id gives null.
    /// </summary>
    public IProxy GetOrCreateProxy(int id, Func<IProxy> factory)
    {
      if (id == NULL_ID)
      {
        return null;
      }
      lock (mProxies)
      {
        WeakReference<IProxy> known;
        IProxy proxy;
        if (mProxies.TryGetValue(id, out known) && known.TryGetTarget(out proxy))
        {
          proxy.IncreaseReferenceCount();
          return proxy;
        }
        proxy = factory();
        mProxies[id] = new WeakReference<IProxy>(proxy);
        return proxy;
      }
    }

    public void RemoveProxy(int id)
    {
      lock (mProxies)
      {
        mProxies.Remove(id);
      }
    }
    //--}}}
  }
}
