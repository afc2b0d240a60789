/*
 * Server-side dispatcher for one IServerSession instance. Receive skips the module byte, reads the
 * method id, decodes that method's arguments in the order the proxy wrote them, and frees the
 * request buffer. It then calls the instance, allocates a reply of the exact size the marshallers
 * report, and writes the return value before any out value. Methods without results reply with an
 * empty buffer; add-ref and unknown ids go to Dus.Fatal.
 */
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Persisti
{
  internal class ServerSessionStub : IStub
  {
    private IServerSession mInstance;
    private int mReferenceCount = 1;
    private ConnectionHandler mConnection;
    internal ServerSessionStub(IServerSession instance, int id, ConnectionHandler ch)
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
      // All reads and allocations use the handler captured at construction, mConnection, rather
      // than the ch argument.
      ByteMarshaller.Decode(data.Reader, mConnection);
      int methodId = IntMarshaller.Decode(data.Reader, mConnection);
      FunctionID fid = (FunctionID)methodId;
      
      switch(fid)
      {
      
        case FunctionID.SERVERSESSION__ADD_REF:
        {
          Dus.Fatal("ADD_REF should not occur!");
        break;
      }
        case FunctionID.SERVERSESSION__REMOVE_REF:
        {
          // count is the total a proxy accumulated before releasing. It is read before data is
          // freed and is passed on to the connection handler.
          int count = IntMarshaller.Decode(data.Reader, mConnection);
          DecreaseReferenceCountLocked(count);

          toSend = mConnection.Allocate(0);
          mConnection.Free(data);
        break;
      }
        case FunctionID.SERVERSESSION_UNREGISTER_CLIENT:
        {
          // There is nothing to decode, so data is freed before the call, and an empty reply is
          // sent once UnregisterClient returns.
          mConnection.Free(data);

          mInstance.UnregisterClient();

          toSend = mConnection.Allocate(0);
        break;
      }
        case FunctionID.SERVERSESSION_GET_ROOT:
        {
          // GetRoot takes no arguments, so data is freed straight away.
          mConnection.Free(data);

          IResource retVal = mInstance.GetRoot();

          int messageSize =  0;
          messageSize += ResourceMarshaller.SizeOf(retVal);
          toSend = mConnection.Allocate(messageSize);

          ResourceMarshaller.Encode(toSend.Writer, retVal, mConnection);
        break;
      }
        case FunctionID.SERVERSESSION_GET_RESOURCE_BY_PATH:
        {
          string resourcePath = StringMarshaller.Decode(data.Reader, mConnection);
          bool success;


          // success is filled by the instance call. data is freed only after every argument has
          // been decoded from it.
          mConnection.Free(data);

          IResource retVal = mInstance.GetResourceByPath(resourcePath, out success);

          int messageSize =  0;
          // The reply size is the resource reference plus 1 byte for success. The same order is
          // used when writing here and when the proxy reads.
          messageSize += ResourceMarshaller.SizeOf(retVal);
          messageSize += BoolMarshaller.SizeOf(success);
          toSend = mConnection.Allocate(messageSize);

          ResourceMarshaller.Encode(toSend.Writer, retVal, mConnection);
          BoolMarshaller.Encode(toSend.Writer, success, mConnection);
        break;
      }
        case FunctionID.SERVERSESSION_GET_RESOURCE_BY_UNIQUE_IDENTIFIER:
        {
          int uniqueId = IntMarshaller.Decode(data.Reader, mConnection);
          bool success;


          mConnection.Free(data);

          IResource retVal = mInstance.GetResourceByUniqueIdentifier(uniqueId, out success);

          int messageSize =  0;
          messageSize += ResourceMarshaller.SizeOf(retVal);
          messageSize += BoolMarshaller.SizeOf(success);
          toSend = mConnection.Allocate(messageSize);

          ResourceMarshaller.Encode(toSend.Writer, retVal, mConnection);
          BoolMarshaller.Encode(toSend.Writer, success, mConnection);
        break;
      }
        case FunctionID.SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH:
        {
          string idPath = StringMarshaller.Decode(data.Reader, mConnection);
          bool success;


          mConnection.Free(data);

          string retVal = mInstance.GetStringAttributeByPath(idPath, out success);

          int messageSize =  0;
          // A string's size is 4 + its UTF-8 byte count; for example, "on" takes 6 bytes, so with
          // success the reply is 7 bytes.
          messageSize += StringMarshaller.SizeOf(retVal);
          messageSize += BoolMarshaller.SizeOf(success);
          toSend = mConnection.Allocate(messageSize);

          StringMarshaller.Encode(toSend.Writer, retVal, mConnection);
          BoolMarshaller.Encode(toSend.Writer, success, mConnection);
        break;
      }
        case FunctionID.SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH:
        {
          string idPath = StringMarshaller.Decode(data.Reader, mConnection);
          // Both strings are read before freeing, in the same order the proxy wrote idPath and
          // attrValue.
          string attrValue = StringMarshaller.Decode(data.Reader, mConnection);

          mConnection.Free(data);

          bool retVal = mInstance.SetStringAttributeByPath(idPath, attrValue);

          int messageSize =  0;
          messageSize += BoolMarshaller.SizeOf(retVal);
          toSend = mConnection.Allocate(messageSize);

          BoolMarshaller.Encode(toSend.Writer, retVal, mConnection);
        break;
      }
        case FunctionID.SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED:
        {
          string idPath = StringMarshaller.Decode(data.Reader, mConnection);
          bool success;


          mConnection.Free(data);

          string retVal = mInstance.GetStringAttributeByPathUnconverted(idPath, out success);

          int messageSize =  0;
          messageSize += StringMarshaller.SizeOf(retVal);
          messageSize += BoolMarshaller.SizeOf(success);
          toSend = mConnection.Allocate(messageSize);

          StringMarshaller.Encode(toSend.Writer, retVal, mConnection);
          BoolMarshaller.Encode(toSend.Writer, success, mConnection);
        break;
      }
        case FunctionID.SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED:
        {
          string idPath = StringMarshaller.Decode(data.Reader, mConnection);
          string attrValue = StringMarshaller.Decode(data.Reader, mConnection);

          mConnection.Free(data);

          bool retVal = mInstance.SetStringAttributeByPathUnconverted(idPath, attrValue);

          int messageSize =  0;
          messageSize += BoolMarshaller.SizeOf(retVal);
          toSend = mConnection.Allocate(messageSize);

          BoolMarshaller.Encode(toSend.Writer, retVal, mConnection);
        break;
      }
        case FunctionID.SERVERSESSION_CREATE_BACKUP_FILE:
        {
          string filename = StringMarshaller.Decode(data.Reader, mConnection);
          // The monitor reference is decoded while data is still held, and the instance receives
          // whatever ServerOperationMonitorMarshaller returns.
          IServerOperationMonitor resultMonitor = ServerOperationMonitorMarshaller.Decode(data.Reader, mConnection);

          mConnection.Free(data);

          mInstance.CreateBackupFile(filename, resultMonitor);

          // No result is sent back, so the proxy just frees the empty reply.
          toSend = mConnection.Allocate(0);
        break;
      }
        case FunctionID.SERVERSESSION_CREATE_RESOURCE:
        {
          int id = IntMarshaller.Decode(data.Reader, mConnection);
          // id and properties must be read in this order, which is the order CreateResource on the
          // proxy encodes them.
          ResourceProperties properties = ResourcePropertiesMarshaller.Decode(data.Reader, mConnection);
          bool success;


          mConnection.Free(data);

          IResource retVal = mInstance.CreateResource(id, properties, out success);

          int messageSize =  0;
          messageSize += ResourceMarshaller.SizeOf(retVal);
          messageSize += BoolMarshaller.SizeOf(success);
          toSend = mConnection.Allocate(messageSize);

          ResourceMarshaller.Encode(toSend.Writer, retVal, mConnection);
          BoolMarshaller.Encode(toSend.Writer, success, mConnection);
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
      // Subtracts the whole released count at once; for example, a count of 2 with amount 2 leaves
      // 0. The remaining value is returned to the caller.
      mReferenceCount -= amount;
      Dus.Assert(mReferenceCount >= 0, "Negative reference count");
      return mReferenceCount;
    }

    private void DecreaseReferenceCountLocked(int amount)
    {
      // Delegates to the connection handler with the interface type, instead of changing
      // mReferenceCount directly.
      mConnection.DecreaseStubReferenceCount(this, amount, typeof(IServerSession));
    }
  }
}
