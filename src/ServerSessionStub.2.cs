using System;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Persisti
{
  /// @see IServerSession
  /// @internal
  internal class ServerSessionStub: IStub
  {
    private IServerSession mInstance;
    private ConnectionHandler mConnection;
    /// <summary>
    /// Starts at one because the stub holds the reference that existed when it was created; the
    /// peer sends REMOVE_REF to lower it.
    /// </summary>
    private int mReferenceCount=1;
    
    internal ServerSessionStub(
      IServerSession instance
      , int id
      , ConnectionHandler ch
    )
    {
      this.mInstance = instance;
      mConnection = ch;
      Id = id;
    }
    public int Id { get; private set; }
  
    public Object Instance { get { return mInstance; } }

    public bool LogCall(int methodId)
    {
      return true;
    }
    
    /// <summary>
    /// Reads a leading byte (discarded), then a function id, then the call's arguments in the order
    /// the proxy wrote them. The request buffer is freed before the call runs, and the reply is
    /// sized with SizeOf before any value is written into it.
    /// </summary>
    public ByteStream Receive(ByteStream data, ConnectionHandler ch)
    {
      ByteStream res=null;
      // This byte is read only to advance the reader; its value is not used.
      ByteMarshaller.Decode(data.Reader,ch);
      int functionID=IntMarshaller.Decode(data.Reader, ch);
      switch (( (FunctionID) functionID) )
      {
        case FunctionID.SERVERSESSION__ADD_REF:
        {
          // Increments are done locally through IncreaseReferenceCount, so an ADD_REF arriving
          // over the wire is treated as fatal.
          Dus.Fatal("ADD_REF should not occur!");
          break;
        }
        case FunctionID.SERVERSESSION__REMOVE_REF:
        {
          //Import parameter amount
          var amount=IntMarshaller.Decode(data.Reader, ch);
          
          //Perform call
          DecreaseReferenceCountLocked(amount);

          //Send empty result
          res=ch.Allocate(0);
          // The request is freed only after amount has been read from it; freeing it first would
          // leave nothing to decode.
          ch.Free(data);
          break;
        }
        case FunctionID.SERVERSESSION_UNREGISTER_CLIENT:
        {
          //Import parameters
          ch.Free(data);
          
          //Perform call
          this.mInstance.UnregisterClient();

          //Export result values
          int resSize=0;
          // Calls with no return value still get a zero-length reply, which the caller can wait
          // on.
          res=ch.Allocate(resSize);
          break;
        }
        case FunctionID.SERVERSESSION_GET_ROOT:
        {
          //Import parameters
          ch.Free(data);
          
          //Perform call
          IResource resultRoot=
            this.mInstance.GetRoot();

          //Export result values
          int resSize=0;
          // A resource travels as a stub id, so its encoded size does not depend on the resource.
          resSize+=ResourceMarshaller.SizeOf(resultRoot);
          res=ch.Allocate(resSize);
          // On the server this may register a new stub for the resource, which the client then
          // refers to by id.
          ResourceMarshaller.Encode(res.Writer,resultRoot,ch);
          break;
        }
        case FunctionID.SERVERSESSION_GET_RESOURCE_BY_PATH:
        {
          //Import parameter path
          var path=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          bool wasCreated;
          IResource result=
            this.mInstance.GetResourceByPath(path, out wasCreated);

          //Export result values
          int resSize=0;
          resSize+=ResourceMarshaller.SizeOf(result);
          // The reply is the resource id followed by the flag; Encode must keep the same order
          // that SizeOf adds up.
          resSize+=BoolMarshaller.SizeOf(wasCreated);
          res=ch.Allocate(resSize);
          ResourceMarshaller.Encode(res.Writer,result,ch);
          // wasCreated goes after the resource, and the client must decode the two in this order.
          BoolMarshaller.Encode(res.Writer,wasCreated,ch);
          break;
        }
        case FunctionID.SERVERSESSION_GET_RESOURCE_BY_UNIQUE_IDENTIFIER:
        {
          //Import parameter uid
          var uid=IntMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          bool wasCreated;
          IResource result=
            this.mInstance.GetResourceByUniqueIdentifier(uid, out wasCreated);

          //Export result values
          int resSize=0;
          resSize+=ResourceMarshaller.SizeOf(result);
          resSize+=BoolMarshaller.SizeOf(wasCreated);
          res=ch.Allocate(resSize);
          ResourceMarshaller.Encode(res.Writer,result,ch);
          BoolMarshaller.Encode(res.Writer,wasCreated,ch);
          break;
        }
        case FunctionID.SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH:
        {
          //Import parameter resourcePath
          var resourcePath=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          bool wasCreated;
          String result=
            this.mInstance.GetStringAttributeByPath(resourcePath, out wasCreated);

          //Export result values
          int resSize=0;
          resSize+=StringMarshaller.SizeOf(result);
          resSize+=BoolMarshaller.SizeOf(wasCreated);
          res=ch.Allocate(resSize);
          StringMarshaller.Encode(res.Writer,result,ch);
          BoolMarshaller.Encode(res.Writer,wasCreated,ch);
          break;
        }
        case FunctionID.SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH:
        {
          //Import parameter resourcePath
          var resourcePath=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameter newValue
          var newValue=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          bool result=
            this.mInstance.SetStringAttributeByPath(resourcePath, newValue);

          //Export result values
          int resSize=0;
          resSize+=BoolMarshaller.SizeOf(result);
          res=ch.Allocate(resSize);
          BoolMarshaller.Encode(res.Writer,result,ch);
          break;
        }
        case FunctionID.SERVERSESSION_GET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED:
        {
          //Import parameter resourcePath
          var resourcePath=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          bool wasCreated;
          String result=
            this.mInstance.GetStringAttributeByPathUnconverted(resourcePath, out wasCreated);

          //Export result values
          int resSize=0;
          resSize+=StringMarshaller.SizeOf(result);
          resSize+=BoolMarshaller.SizeOf(wasCreated);
          res=ch.Allocate(resSize);
          StringMarshaller.Encode(res.Writer,result,ch);
          BoolMarshaller.Encode(res.Writer,wasCreated,ch);
          break;
        }
        case FunctionID.SERVERSESSION_SET_STRING_ATTRIBUTE_BY_PATH_UNCONVERTED:
        {
          //Import parameter resourcePath
          var resourcePath=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameter newValue
          var newValue=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          bool result=
            this.mInstance.SetStringAttributeByPathUnconverted(resourcePath, newValue);

          //Export result values
          int resSize=0;
          resSize+=BoolMarshaller.SizeOf(result);
          res=ch.Allocate(resSize);
          BoolMarshaller.Encode(res.Writer,result,ch);
          break;
        }
        case FunctionID.SERVERSESSION_CREATE_BACKUP_FILE:
        {
          //Import parameter filePath
          var filePath=StringMarshaller.Decode(data.Reader, ch);
          
          //Import parameter monitor
          var monitor=ServerOperationMonitorMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          this.mInstance.CreateBackupFile(filePath, monitor);

          //Export result values
          int resSize=0;
          res=ch.Allocate(resSize);
          break;
        }
        case FunctionID.SERVERSESSION_CREATE_RESOURCE:
        {
          //Import parameter resourceType
          var resourceType=IntMarshaller.Decode(data.Reader, ch);
          
          //Import parameter props
          var props=ResourcePropertiesMarshaller.Decode(data.Reader, ch);
          
          //Import parameters
          ch.Free(data);
          
          //Perform call
          bool wasCreated;
          IResource result=
            this.mInstance.CreateResource(resourceType, props, out wasCreated);

          //Export result values
          int resSize=0;
          resSize+=ResourceMarshaller.SizeOf(result);
          resSize+=BoolMarshaller.SizeOf(wasCreated);
          res=ch.Allocate(resSize);
          ResourceMarshaller.Encode(res.Writer,result,ch);
          BoolMarshaller.Encode(res.Writer,wasCreated,ch);
          break;
        }
        default:
        {
          // Any id outside the enum ends here; res stays null, so null is returned if Fatal
          // returns.
          Dus.Fatal("Unsupported method: "+functionID);
          break;
        }
      }
      return res;
    }

    public void IncreaseReferenceCount()
    {
      mReferenceCount++;
    }
    
    /// <summary>
    /// Returns the count left so the caller can tell when it reaches zero. An amount larger than
    /// the count trips the assert instead of being clamped.
    /// </summary>
    public int DecreaseReferenceCount(int amount)
    {
      mReferenceCount-=amount;
      Dus.Assert(mReferenceCount>=0,"Negative reference count");
      return mReferenceCount;
    }

    /// <summary>
    /// Goes through the connection rather than changing mReferenceCount here, so the connection
    /// manages the stub table and the decrement together.
    /// </summary>
    private void DecreaseReferenceCountLocked(int amount)
    {
      mConnection.DecreaseStubReferenceCount(this,amount,typeof(IServerSession));
    }
  }
}
