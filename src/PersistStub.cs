/*
 * Server-side dispatcher for one IPersist instance. Receive reads the module byte and the method
 * id, decodes that method's arguments, frees the request buffer, calls the instance, and returns a
 * newly allocated reply sized in advance from the marshallers. Reference counts sent by proxies
 * are handed to the connection handler rather than applied here.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
  internal class PersistStub : IStub
  {
    const string SERVER_VERSION = "0.1.0";
    private IPersist mInstance;
    private int mReferenceCount = 1;
    private ConnectionHandler mConnection;
    internal PersistStub(IPersist instance, int id, ConnectionHandler ch)
    {
      mInstance = instance;
      mConnection = ch;
      Id = id;
    }
    public int Id { get; private set; }
    public object Instance { get { return mInstance; } }

    public bool LogCall(int methodId)
    {
      return true;
    }

    public ByteStream Receive(ByteStream data, ConnectionHandler ch)
    {
      ByteStream toSend = null;
      ByteMarshaller.Decode(data.Reader, ch);
      int methodId = IntMarshaller.Decode(data.Reader, ch);
      FunctionID fid = (FunctionID)methodId;
      
      switch(fid)
      {
      
        case FunctionID.PERSIST__CONNECT:
        {
          int messageSize =  0;
          messageSize += PersistMarshaller.SizeOf(mInstance);
          // The reply holds the stub id of this same instance and the version string, which
          // Connect compares with its own constant.
          messageSize += StringMarshaller.SizeOf(SERVER_VERSION);
          toSend = ch.Allocate(messageSize);
          ch.Free(data);

          PersistMarshaller.Encode(toSend.Writer, mInstance, ch);
          StringMarshaller.Encode(toSend.Writer, SERVER_VERSION, ch);
        break;
      }
        case FunctionID.PERSIST__ADD_REF:
        {
          Dus.Fatal("ADD_REF should not occur!");
        break;
      }
        case FunctionID.PERSIST__REMOVE_REF:
        {
          int count = IntMarshaller.Decode(data.Reader, ch);
          DecreaseReferenceCountLocked(count);

          toSend = ch.Allocate(0);
          ch.Free(data);
        break;
      }
        case FunctionID.PERSIST_REGISTER_CLIENT:
        {
          string name = StringMarshaller.Decode(data.Reader, ch);

          ch.Free(data);

          // The returned session goes out through ServerSessionMarshaller. On the server side,
          // that marshaller finds or creates a ServerSessionStub for the session and sends only
          // that stub's id.
          IServerSession retVal = mInstance.RegisterClient(name);

          int messageSize =  0;
          messageSize += ServerSessionMarshaller.SizeOf(retVal);
          toSend = ch.Allocate(messageSize);

          ServerSessionMarshaller.Encode(toSend.Writer, retVal, ch);
        break;
      }
        default:
          Dus.Fatal("Unsupported method: " + methodId);
          break;
        }
      return toSend;
    }

    public void IncreaseReferenceCount()
    {
      mReferenceCount++;
    }

    public int DecreaseReferenceCount(int amount)
    {
      // amount is the whole count a proxy held. For example, a count of 3 minus 3 gives 0, while 1
      // minus 2 gives -1 and fails the assertion.
      mReferenceCount -= amount;
      Dus.Assert(mReferenceCount >= 0, "Negative reference count");
      return mReferenceCount;
    }

    private void DecreaseReferenceCountLocked(int amount)
    {
      mConnection.DecreaseStubReferenceCount(this, amount, typeof(IPersist));
    }
  }
}
