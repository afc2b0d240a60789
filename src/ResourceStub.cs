/*
 * Serves remote calls on one local IResource. Receive reads and discards a leading byte, then
 * reads an int function id and decodes that function's arguments in a fixed order. It frees the
 * request, calls the instance, and then sizes, allocates and fills a reply with the results.
 * Resources and notification clients inside requests and replies go through their own marshallers;
 * NotifyResourceMarshaller, for example, can create a proxy on the connection. The reference count
 * starts at one, and REMOVE_REF messages lower it through the connection handler. LogCall marks
 * the two secret string-attribute calls as not to be logged.
 */
using System.Collections.Generic;
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;


namespace Ixvera.IFace.Persisti {
/// <summary>
/// Class containing all the methods on the stub side that are needed for the remote procedure call from the proxy side.
/// </summary>
/// @ingroup group_persisti_cs2_stubs
internal class ResourceStub : IStub
{


/// <summary>
/// The object every dispatched call runs on; it is set once in the constructor and handed out
/// unchanged through Instance.
/// </summary>
private IResource mInstance;
/// <summary>
/// Used only by DecreaseReferenceCountLocked; Receive works with the ch it is passed for each call
/// instead.
/// </summary>
private ConnectionHandler mConnection;

/// <summary>
/// Initializes a new instance of the ResourceStub class.
/// </summary>
internal ResourceStub(IResource instance, int id, ConnectionHandler ch)
{
  // Stores the instance, the connection and the id as given, with no checks; a null instance would
  // only fail later, when Receive calls a method on it.
  mInstance = instance;
  mConnection = ch;
  Id = id;
}


/// <summary>
/// Identification number.
/// </summary>
public int Id
{
  // Fixed once the constructor sets it, since the setter is private, so the stub keeps the same
  // number for its whole life.
  get; private set;
}


/// <summary>
/// The instance.
/// </summary>
public object Instance
{
  get
  {
    // Typed as object to satisfy the stub interface; callers cast it back, as
    // NotifyResourceMarshaller.Decode does with (INotifyResource)ch.GetStub(id).Instance for its
    // own stub type.
    return mInstance;
  }
}


/// <summary>
/// Logging method.
/// </summary>
/// \param methodId the id of the called method
/// \return false if the call must not be logged, true otherwise
public bool LogCall(int methodId)
{
  // Starts as true and is set to false for exactly two ids, GET_STRING_ATTRIBUTE_SECRET and
  // SET_STRING_ATTRIBUTE_SECRET. The default branch sets it back to true explicitly, so every
  // other id, known or not, is reported as loggable.
  bool ret = true;  
  // Casting an int that matches no FunctionID member does not throw; such a value reaches default
  // and returns true.
  switch((FunctionID)methodId)
  {
    case FunctionID.RESOURCE_GET_STRING_ATTRIBUTE_SECRET:
      ret = false;
      break;
    case FunctionID.RESOURCE_SET_STRING_ATTRIBUTE_SECRET:
      ret = false;
      break;
    default:
      ret = true;
      break;
  }
  return ret;
}


/// <summary>
/// Receiving method - entry on the stub side for the remote procedure call.
/// </summary>
public ByteStream Receive(ByteStream data, ConnectionHandler ch)
{
  // Stays null on the two branches that only call Dus.Fatal; every other branch replaces it with a
  // stream from ch.Allocate, even when there is nothing to return.
  ByteStream ret = null;

  // Read only to advance the reader past one leading byte that nothing in this method inspects.
  // Without this read, the function id and every argument after it would be taken one byte too
  // early.
  ByteMarshaller.Decode(data.Reader, ch);

  // The raw int is kept next to its enum form so that the default branch can print the number it
  // received.
  int functionId = IntMarshaller.Decode(data.Reader, ch);

  FunctionID inFunctionId = (FunctionID)functionId;
  // All case sections share one declaration space inside this switch block, which is why every
  // branch uses its own variable names (attributeIdAt, attributeIdAt2 and so on). A new case must
  // pick names not used elsewhere in the switch.
  switch(inFunctionId)
  {
    // References are never added by message; receiving this id is treated as fatal, and ret stays
    // null.
    case FunctionID.RESOURCE__ADD_REF:
      Dus.Fatal("ADD_REF should not occur!");
      break;

    // The only argument is how many references to drop at once, so one message can release
    // several. The count is not changed here but through the connection handler, via
    // DecreaseReferenceCountLocked.
    case FunctionID.RESOURCE__REMOVE_REF:
      int amount = IntMarshaller.Decode(data.Reader, ch);

      DecreaseReferenceCountLocked(amount);

      // An empty reply is still allocated, so the sender gets a response stream back even though
      // there is no result to carry.
      ret = ch.Allocate(0);
      ch.Free(data);
      break;

    // This is the pattern for calls without arguments: the request is freed at once because
    // nothing more is read from it. The instance is then called, and the reply is sized by
    // IntMarshaller.SizeOf before anything is written into it.
    case FunctionID.RESOURCE_GET_RESOURCE_ID:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.
      
      int res = mInstance.GetResourceId();

      
      // The reply size is summed from each result's SizeOf, in the same order the results are
      // encoded below. If a result is added to the encoding without being added here, the
      // allocated stream is too small for what is written.
      int resSize = 0;
      resSize += IntMarshaller.SizeOf(res);

      // Allocate output stream.
      ret = ch.Allocate(resSize);

      // Marshall output stream.
      IntMarshaller.Encode(ret.Writer, res, ch);
      break;
    
    
    // Same shape as the id query, but the size comes from StringMarshaller.SizeOf(resPath), so it
    // depends on the string actually returned.
    case FunctionID.RESOURCE_GET_RESOURCE_PATH:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.
      
      string resPath = mInstance.GetResourcePath();

      
      int resPathSize = 0;
      resPathSize += StringMarshaller.SizeOf(resPath);

      // Allocate output stream.
      ret = ch.Allocate(resPathSize);

      // Marshall output stream.
      StringMarshaller.Encode(ret.Writer, resPath, ch);
      break;
    
    
    // The count is sent as a single int reply.
    case FunctionID.RESOURCE_GET_NOF_CHILD_RESOURCES:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.
      
      int nofResources = mInstance.GetNofChildResources();

      
      int nofResourcesSize = 0;
      nofResourcesSize += IntMarshaller.SizeOf(nofResources);

      // Allocate output stream.
      ret = ch.Allocate(nofResourcesSize);

      // Marshall output stream.
      IntMarshaller.Encode(ret.Writer, nofResources, ch);
      break;
    
    
    // The request carries the resource type int first and then the ResourceProperties, and they
    // are decoded in that order. Both must be read before ch.Free(data), because the request
    // stream is not touched again afterwards.
    case FunctionID.RESOURCE_CREATE_CHILD_RESOURCE:
      
      int resourceType = IntMarshaller.Decode(data.Reader, ch);
    
      ResourceProperties properties = ResourcePropertiesMarshaller.Decode(data.Reader, ch);


      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool newCreated;
      
      // Besides the returned resource, the instance reports through newCreated whether the child
      // was freshly created.
      IResource createdChildResource = mInstance.CreateChildResource(resourceType, properties, out newCreated);
      

      int createdChildResourceSize = 0;
      // The size is the encoded resource plus the bool, so the reply holds two values.
      createdChildResourceSize += ResourceMarshaller.SizeOf(createdChildResource);
      createdChildResourceSize += BoolMarshaller.SizeOf(newCreated);

      // Allocate output stream.
      ret = ch.Allocate(createdChildResourceSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, createdChildResource, ch);
      // The flag is written after the resource, so the reader of this reply has to take the
      // resource first and the bool second.
      BoolMarshaller.Encode(ret.Writer, newCreated, ch);
      break;
    
    
    // The child arrives as an encoded resource reference, which ResourceMarshaller.Decode turns
    // back into an IResource before the instance sees it.
    case FunctionID.RESOURCE_ADD_CHILD_RESOURCE:
      
      IResource childResource = ResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool success = mInstance.AddChildResource(childResource);
      

      int successSize = 0;
      successSize += BoolMarshaller.SizeOf(success);

      // Allocate output stream.
      ret = ch.Allocate(successSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, success, ch);
      break;
    
    
    // Two resource references follow the function id, the old one first and then the new one;
    // swapping the decode order would swap their roles.
    case FunctionID.RESOURCE_REPLACE_CHILD_RESOURCE:
      
      IResource childOldResource = ResourceMarshaller.Decode(data.Reader, ch);
    
      IResource childNewResource = ResourceMarshaller.Decode(data.Reader, ch);


      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool replaceChildResourceSuccess = mInstance.ReplaceChildResource(childOldResource, childNewResource);
      

      int replaceChildResourceSuccessSize = 0;
      replaceChildResourceSuccessSize += BoolMarshaller.SizeOf(replaceChildResourceSuccess);

      // Allocate output stream.
      ret = ch.Allocate(replaceChildResourceSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, replaceChildResourceSuccess, ch);
      break;
    
    
    // One resource reference in, one bool out, which says whether the instance removed it.
    case FunctionID.RESOURCE_REMOVE_CHILD_RESOURCE:
      
      IResource childResourceToRemove = ResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool removed = mInstance.RemoveChildResource(childResourceToRemove);
      

      int removedSize = 0;
      removedSize += BoolMarshaller.SizeOf(removed);

      // Allocate output stream.
      ret = ch.Allocate(removedSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, removed, ch);
      break;
    
    
    // The request carries an attribute id int followed by a string value, and the instance removes
    // a matching child; only the bool result comes back.
    case FunctionID.RESOURCE_REMOVE_CHILD_RESOURCE_BY_ATTRIBUTE_VALUE:
      
      int attributeId = IntMarshaller.Decode(data.Reader, ch);
    
      string attributeValue = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool removedChild = mInstance.RemoveChildResourceByAttributeValue(attributeId, attributeValue);
      

      int removedChildSize = 0;
      removedChildSize += BoolMarshaller.SizeOf(removedChild);

      // Allocate output stream.
      ret = ch.Allocate(removedChildSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, removedChild, ch);
      break;
    
    
    // There are no arguments and no results: the request is freed first, the instance is called,
    // and an empty reply is returned.
    case FunctionID.RESOURCE_REMOVE_ALL_CHILD_RESOURCES:
      ch.Free(data);
      
      mInstance.RemoveAllChildResources();

      ret = ch.Allocate(0);
      break;
    
    
    // Answers with a single bool and reads nothing after the function id.
    case FunctionID.RESOURCE_HAS_PARENT_RESOURCE:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.
      
      bool hasParentResource = mInstance.HasParentResource();

      
      int hasParentResourceSize = 0;
      hasParentResourceSize += BoolMarshaller.SizeOf(hasParentResource);

      // Allocate output stream.
      ret = ch.Allocate(hasParentResourceSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, hasParentResource, ch);
      break;
    
    
    // Reads no arguments. The reply carries the parent resource followed by the success flag the
    // instance sets through its out parameter, so the peer gets the resource and can check the
    // flag.
    case FunctionID.RESOURCE_GET_PARENT_RESOURCE:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.      
      bool parentResourceSuccess;
      
      IResource parentResource = mInstance.GetParentResource(out parentResourceSuccess);
      

      int parentResourceSize = 0;
      parentResourceSize += ResourceMarshaller.SizeOf(parentResource);
      parentResourceSize += BoolMarshaller.SizeOf(parentResourceSuccess);

      // Allocate output stream.
      ret = ch.Allocate(parentResourceSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, parentResource, ch);
      BoolMarshaller.Encode(ret.Writer, parentResourceSuccess, ch);
      break;
    
    
    // One int resource id in, one bool out.
    case FunctionID.RESOURCE_HAS_CHILD_RESOURCE:
      
      int resourceId = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool hasChildResource = mInstance.HasChildResource(resourceId);
      

      int hasChildResourceSize = 0;
      hasChildResourceSize += BoolMarshaller.SizeOf(hasChildResource);

      // Allocate output stream.
      ret = ch.Allocate(hasChildResourceSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, hasChildResource, ch);
      break;
    
    
    // Unlike the lookups by path or by attribute, this one returns only the resource, with no
    // success flag after it.
    case FunctionID.RESOURCE_GET_CHILD_RESOURCE:
      
      int childResourceId = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.
      
      IResource childRes = mInstance.GetChildResource(childResourceId);

      
      int childResSize = 0;
      childResSize += ResourceMarshaller.SizeOf(childRes);

      // Allocate output stream.
      ret = ch.Allocate(childResSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, childRes, ch);
      break;
    
    
    // A path string in; the reply holds the found resource and then the success bool.
    case FunctionID.RESOURCE_GET_CHILD_RESOURCE_BY_PATH:
      
      string childResourcePath = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool childResourceByPathSuccess;
      
      IResource childResourceByPath = mInstance.GetChildResourceByPath(childResourcePath, out childResourceByPathSuccess);
      

      int childResourceByPathSize = 0;
      childResourceByPathSize += ResourceMarshaller.SizeOf(childResourceByPath);
      childResourceByPathSize += BoolMarshaller.SizeOf(childResourceByPathSuccess);

      // Allocate output stream.
      ret = ch.Allocate(childResourceByPathSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, childResourceByPath, ch);
      BoolMarshaller.Encode(ret.Writer, childResourceByPathSuccess, ch);
      break;
    
    
    // Takes an attribute id and a string value in that order. The reply is the matching child and
    // a success bool, in the same layout as the lookup by path.
    case FunctionID.RESOURCE_GET_CHILD_RESOURCE_BY_ATTRIBUTE_VALUE:
      
      int attributeIdAtt = IntMarshaller.Decode(data.Reader, ch);
    
      string attributeValueAtt = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool childResourceByAttributeValueSuccess;
      
      IResource childResourceByAttributeValue = mInstance.GetChildResourceByAttributeValue(attributeIdAtt, attributeValueAtt, out childResourceByAttributeValueSuccess);
      

      int childResourceByAttributeValueSize = 0;
      childResourceByAttributeValueSize += ResourceMarshaller.SizeOf(childResourceByAttributeValue);
      childResourceByAttributeValueSize += BoolMarshaller.SizeOf(childResourceByAttributeValueSuccess);

      // Allocate output stream.
      ret = ch.Allocate(childResourceByAttributeValueSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, childResourceByAttributeValue, ch);
      BoolMarshaller.Encode(ret.Writer, childResourceByAttributeValueSuccess, ch);
      break;
    
    
    // Same request and reply layout as the lookup by attribute value above, but it calls the
    // instance's unconverted variant.
    case FunctionID.RESOURCE_GET_CHILD_RESOURCE_BY_UNCONVERTED_ATTRIBUTE_VALUE:
      
      int attributeIdAttUn = IntMarshaller.Decode(data.Reader, ch);
    
      string attributeValueAttUn = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool childResourceByUnconvertedAttributeValueSuccess;
      
      IResource childResourceByUnconvertedAttributeValue = mInstance.GetChildResourceByUnconvertedAttributeValue(attributeIdAttUn, attributeValueAttUn, out childResourceByUnconvertedAttributeValueSuccess);
      

      int childResourceByUnconvertedAttributeValueSize = 0;
      childResourceByUnconvertedAttributeValueSize += ResourceMarshaller.SizeOf(childResourceByUnconvertedAttributeValue);
      childResourceByUnconvertedAttributeValueSize += BoolMarshaller.SizeOf(childResourceByUnconvertedAttributeValueSuccess);

      // Allocate output stream.
      ret = ch.Allocate(childResourceByUnconvertedAttributeValueSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, childResourceByUnconvertedAttributeValue, ch);
      BoolMarshaller.Encode(ret.Writer, childResourceByUnconvertedAttributeValueSuccess, ch);
      break;
    
    
    // Starts a walk over the children: nothing is read from the request, and the reply holds the
    // first child plus a success bool.
    case FunctionID.RESOURCE_GET_FIRST_CHILD_RESOURCE:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.      
      bool firstChildResourceSuccess;
      
      IResource firstChildResource = mInstance.GetFirstChildResource(out firstChildResourceSuccess);
      

      int firstChildResourceSize = 0;
      firstChildResourceSize += ResourceMarshaller.SizeOf(firstChildResource);
      firstChildResourceSize += BoolMarshaller.SizeOf(firstChildResourceSuccess);

      // Allocate output stream.
      ret = ch.Allocate(firstChildResourceSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, firstChildResource, ch);
      BoolMarshaller.Encode(ret.Writer, firstChildResourceSuccess, ch);
      break;
    
    
    // Continues that walk: the argument is the child received last, decoded as a resource, and the
    // reply holds the one after it plus a success bool.
    case FunctionID.RESOURCE_GET_NEXT_CHILD_RESOURCE:
      
      IResource prevChildResource = ResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool nextChildResourceSuccess;
      
      IResource nextChildResource = mInstance.GetNextChildResource(prevChildResource, out nextChildResourceSuccess);
      

      int nextChildResourceSize = 0;
      nextChildResourceSize += ResourceMarshaller.SizeOf(nextChildResource);
      nextChildResourceSize += BoolMarshaller.SizeOf(nextChildResourceSuccess);

      // Allocate output stream.
      ret = ch.Allocate(nextChildResourceSize);

      // Marshall output stream.
      ResourceMarshaller.Encode(ret.Writer, nextChildResource, ch);
      BoolMarshaller.Encode(ret.Writer, nextChildResourceSuccess, ch);
      break;
    
    
    // The whole list is sent in one reply; ResourceItemsMarshaller sizes it from the list it
    // receives.
    case FunctionID.RESOURCE_GET_ALL_CHILD_RESOURCES:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.
      
      List<IResource> childResources = mInstance.GetAllChildResources();

      
      int childResourcesSize = 0;
      childResourcesSize += ResourceItemsMarshaller.SizeOf(childResources);

      // Allocate output stream.
      ret = ch.Allocate(childResourcesSize);

      // Marshall output stream.
      ResourceItemsMarshaller.Encode(ret.Writer, childResources, ch);
      break;
    
    
    // Only asks the instance to raise its update notification; nothing is read and nothing is
    // returned.
    case FunctionID.RESOURCE_TRIGGER_RESOURCE_UPDATED_NOTIFICATION:
      ch.Free(data);
      
      mInstance.TriggerResourceUpdatedNotification();

      ret = ch.Allocate(0);
      break;
    
    
    // The client arrives as an INotifyAttribute decoded by NotifyAttributeMarshaller and is handed
    // straight to the instance, which keeps it for later notifications.
    case FunctionID.RESOURCE_SUBSCRIBE_ATTRIBUTE_CHANGED:
      
      INotifyAttribute attributeClient = NotifyAttributeMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.SubscribeAttributeChanged(attributeClient);

      ret = ch.Allocate(0);
      break;
    
    
    case FunctionID.RESOURCE_UNSUBSCRIBE_ATTRIBUTE_CHANGED:
      
      INotifyAttribute attributeClient2 = NotifyAttributeMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.UnsubscribeAttributeChanged(attributeClient2);

      ret = ch.Allocate(0);
      break;
    
    
    case FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_ADDED:
      
      // NotifyResourceMarshaller.Decode reads exactly 4 bytes here, one int id. When ch.IsServer
      // is true, the id becomes a NotifyResourceProxy, whose ResourceChanged sends each
      // notification back over the connection. Otherwise, the id is looked up as an existing stub,
      // and that stub's local instance is passed on.
      INotifyResource resourceClient = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.SubscribeResourceAdded(resourceClient);

      ret = ch.Allocate(0);
      break;
    
    
    // This mirrors the subscribe call above: the client is decoded the same way and then given to
    // UnsubscribeResourceAdded.
    case FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_ADDED:
      
      INotifyResource resourceClient2 = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.UnsubscribeResourceAdded(resourceClient2);

      ret = ch.Allocate(0);
      break;
    
    
    // Subscribes a resource client to removals; same request layout as the added subscription.
    case FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_REMOVED:
      
      INotifyResource resourceClient3 = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.SubscribeResourceRemoved(resourceClient3);

      ret = ch.Allocate(0);
      break;
    
    
    // Reverses the removal subscription.
    case FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_REMOVED:
      
      INotifyResource resourceClient4 = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.UnsubscribeResourceRemoved(resourceClient4);

      ret = ch.Allocate(0);
      break;
    
    
    // Subscribes a resource client to replacements.
    case FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_REPLACED:
      
      INotifyResource resourceClient5 = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.SubscribeResourceReplaced(resourceClient5);

      ret = ch.Allocate(0);
      break;
    
    
    // Reverses the replacement subscription.
    case FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_REPLACED:
      
      INotifyResource resourceClient6 = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.UnsubscribeResourceReplaced(resourceClient6);

      ret = ch.Allocate(0);
      break;
    
    
    // Subscribes a resource client to updates.
    case FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_UPDATED:
      
      INotifyResource resourceClient7 = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.SubscribeResourceUpdated(resourceClient7);

      ret = ch.Allocate(0);
      break;
    
    
    // Reverses the update subscription; like every subscription call, it returns an empty reply.
    case FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_UPDATED:
      
      INotifyResource resourceClient8 = NotifyResourceMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.UnsubscribeResourceUpdated(resourceClient8);

      ret = ch.Allocate(0);
      break;
    
    
    // A full AttributeItem is decoded from the request, and the bool from CreateAttribute is
    // returned.
    case FunctionID.RESOURCE_CREATE_ATTRIBUTE:
      
      AttributeItem item = AttributeItemMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool createAttributeSuccess = mInstance.CreateAttribute(item);
      

      int createAttributeSuccessSize = 0;
      createAttributeSuccessSize += BoolMarshaller.SizeOf(createAttributeSuccess);

      // Allocate output stream.
      ret = ch.Allocate(createAttributeSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, createAttributeSuccess, ch);
      break;
    
    
    // An attribute id in, a bool out from DeleteAttribute.
    case FunctionID.RESOURCE_DELETE_ATTRIBUTE:
      
      int attributeIdAt = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool deleteAttributeSuccess = mInstance.DeleteAttribute(attributeIdAt);
      

      int deleteAttributeSuccessSize = 0;
      deleteAttributeSuccessSize += BoolMarshaller.SizeOf(deleteAttributeSuccess);

      // Allocate output stream.
      ret = ch.Allocate(deleteAttributeSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, deleteAttributeSuccess, ch);
      break;
    
    
    // An attribute id in, a bool out.
    case FunctionID.RESOURCE_HAS_ATTRIBUTE:
      
      int attributeIdAt2 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool hasAttribute = mInstance.HasAttribute(attributeIdAt2);
      

      int hasAttributeSize = 0;
      hasAttributeSize += BoolMarshaller.SizeOf(hasAttribute);

      // Allocate output stream.
      ret = ch.Allocate(hasAttributeSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, hasAttribute, ch);
      break;
    
    
    // A path string in; the reply is the attribute's string value followed by the success bool.
    case FunctionID.RESOURCE_GET_STRING_ATTRIBUTE_BY_PATH:
      
      string attributePath = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool stringAttributeByPathSuccess;
      
      string stringAttributeByPath = mInstance.GetStringAttributeByPath(attributePath, out stringAttributeByPathSuccess);
      

      int stringAttributeByPathSize = 0;
      stringAttributeByPathSize += StringMarshaller.SizeOf(stringAttributeByPath);
      stringAttributeByPathSize += BoolMarshaller.SizeOf(stringAttributeByPathSuccess);

      // Allocate output stream.
      ret = ch.Allocate(stringAttributeByPathSize);

      // Marshall output stream.
      StringMarshaller.Encode(ret.Writer, stringAttributeByPath, ch);
      BoolMarshaller.Encode(ret.Writer, stringAttributeByPathSuccess, ch);
      break;
    
    
    // Returns the string value alone, with no success flag, unlike the by-path and unconverted
    // reads.
    case FunctionID.RESOURCE_GET_STRING_ATTRIBUTE:
      
      int attributeIdAt3 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.
      
      string stringAttribValue = mInstance.GetStringAttribute(attributeIdAt3);

      
      int stringAttribValueSize = 0;
      stringAttribValueSize += StringMarshaller.SizeOf(stringAttribValue);

      // Allocate output stream.
      ret = ch.Allocate(stringAttribValueSize);

      // Marshall output stream.
      StringMarshaller.Encode(ret.Writer, stringAttribValue, ch);
      break;
    
    
    // On the wire this works the same as GET_STRING_ATTRIBUTE, but it calls
    // GetStringAttributeSecret. It is one of the two ids for which LogCall returns false.
    case FunctionID.RESOURCE_GET_STRING_ATTRIBUTE_SECRET:
      
      int attributeIdAt4 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.
      
      string stringAttribValueSecret = mInstance.GetStringAttributeSecret(attributeIdAt4);

      
      int stringAttribValueSecretSize = 0;
      stringAttribValueSecretSize += StringMarshaller.SizeOf(stringAttribValueSecret);

      // Allocate output stream.
      ret = ch.Allocate(stringAttribValueSecretSize);

      // Marshall output stream.
      StringMarshaller.Encode(ret.Writer, stringAttribValueSecret, ch);
      break;
    
    
    // An attribute id in; the reply holds the unconverted string and then a success bool.
    case FunctionID.RESOURCE_GET_STRING_ATTRIBUTE_UNCONVERTED:
      
      int attributeIdAt5 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool stringAttribUnconvSuccess;
      
      string stringAttribUnconv = mInstance.GetStringAttributeUnconverted(attributeIdAt5, out stringAttribUnconvSuccess);
      

      int stringAttribUnconvSize = 0;
      stringAttribUnconvSize += StringMarshaller.SizeOf(stringAttribUnconv);
      stringAttribUnconvSize += BoolMarshaller.SizeOf(stringAttribUnconvSuccess);

      // Allocate output stream.
      ret = ch.Allocate(stringAttribUnconvSize);

      // Marshall output stream.
      StringMarshaller.Encode(ret.Writer, stringAttribUnconv, ch);
      BoolMarshaller.Encode(ret.Writer, stringAttribUnconvSuccess, ch);
      break;
    
    
    // An attribute id in, an int value out.
    case FunctionID.RESOURCE_GET_INT_ATTRIBUTE:
      
      int attributeIdAt6 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.
      
      int intAttribValue = mInstance.GetIntAttribute(attributeIdAt6);

      
      int intAttribValueSize = 0;
      intAttribValueSize += IntMarshaller.SizeOf(intAttribValue);

      // Allocate output stream.
      ret = ch.Allocate(intAttribValueSize);

      // Marshall output stream.
      IntMarshaller.Encode(ret.Writer, intAttribValue, ch);
      break;
    
    
    // An attribute id in, a bool value out.
    case FunctionID.RESOURCE_GET_BOOLEAN_ATTRIBUTE:
      
      int attributeIdAt7 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.
      
      bool boolAttribValue = mInstance.GetBooleanAttribute(attributeIdAt7);

      
      int boolAttribValueSize = 0;
      boolAttribValueSize += BoolMarshaller.SizeOf(boolAttribValue);

      // Allocate output stream.
      ret = ch.Allocate(boolAttribValueSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, boolAttribValue, ch);
      break;
    
    
    // The request carries the attribute id and then the new string value; the reply is the bool
    // from SetStringAttribute.
    case FunctionID.RESOURCE_SET_STRING_ATTRIBUTE:
      
      int attributeIdAt8 = IntMarshaller.Decode(data.Reader, ch);
    
      string value = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setStringAttribSuccess = mInstance.SetStringAttribute(attributeIdAt8, value);
      

      int setStringAttribSuccessSize = 0;
      setStringAttribSuccessSize += BoolMarshaller.SizeOf(setStringAttribSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setStringAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setStringAttribSuccess, ch);
      break;
    
    
    // Same layout as SET_STRING_ATTRIBUTE; it is the other id for which LogCall returns false.
    case FunctionID.RESOURCE_SET_STRING_ATTRIBUTE_SECRET:
      
      int attributeIdAt9 = IntMarshaller.Decode(data.Reader, ch);
    
      string value2 = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setStringAttribSecretSuccess = mInstance.SetStringAttributeSecret(attributeIdAt9, value2);
      

      int setStringAttribSecretSuccessSize = 0;
      setStringAttribSecretSuccessSize += BoolMarshaller.SizeOf(setStringAttribSecretSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setStringAttribSecretSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setStringAttribSecretSuccess, ch);
      break;
    
    
    // Same layout as the string setter, but it calls the unconverted variant.
    case FunctionID.RESOURCE_SET_STRING_ATTRIBUTE_UNCONVERTED:
      
      int attributeIdAt10 = IntMarshaller.Decode(data.Reader, ch);
    
      string value3 = StringMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setStringAttribUnconvSuccess = mInstance.SetStringAttributeUnconverted(attributeIdAt10, value3);
      

      int setStringAttribUnconvSuccessSize = 0;
      setStringAttribUnconvSuccessSize += BoolMarshaller.SizeOf(setStringAttribUnconvSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setStringAttribUnconvSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setStringAttribUnconvSuccess, ch);
      break;
    
    
    // The request carries two ints, the attribute id first and then the value.
    case FunctionID.RESOURCE_SET_INT_ATTRIBUTE:
      
      int attributeIdAt11 = IntMarshaller.Decode(data.Reader, ch);
    
      int value4 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setIntAttribSuccess = mInstance.SetIntAttribute(attributeIdAt11, value4);
      

      int setIntAttribSuccessSize = 0;
      setIntAttribSuccessSize += BoolMarshaller.SizeOf(setIntAttribSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setIntAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setIntAttribSuccess, ch);
      break;
    
    
    // The request carries the attribute id int followed by a bool value.
    case FunctionID.RESOURCE_SET_BOOLEAN_ATTRIBUTE:
      
      int attributeIdAt12 = IntMarshaller.Decode(data.Reader, ch);
    
      bool value5 = BoolMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setBoolAttribSuccess = mInstance.SetBooleanAttribute(attributeIdAt12, value5);
      

      int setBoolAttribSuccessSize = 0;
      setBoolAttribSuccessSize += BoolMarshaller.SizeOf(setBoolAttribSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setBoolAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setBoolAttribSuccess, ch);
      break;
    
    
    // Same layout as SET_INT_ATTRIBUTE, but it calls DeprecatedSetIntAttribute.
    case FunctionID.RESOURCE_DEPRECATED_SET_INT_ATTRIBUTE:
      
      int attributeIdAt13 = IntMarshaller.Decode(data.Reader, ch);
    
      int value6 = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setDeprecatedAttribSuccess = mInstance.DeprecatedSetIntAttribute(attributeIdAt13, value6);
      

      int setDeprecatedAttribSuccessSize = 0;
      setDeprecatedAttribSuccessSize += BoolMarshaller.SizeOf(setDeprecatedAttribSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setDeprecatedAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setDeprecatedAttribSuccess, ch);
      break;
    
    
    // The request carries a list of attribute ids, decoded by AttributeIdsMarshaller.
    case FunctionID.RESOURCE_GET_MULTIPLE_ATTRIBUTE:
      
      List<int> ids = AttributeIdsMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool multAttribSuccess;
      
      // Two statements share this line: items is declared, and then GetMultipleAttribute fills it
      // through its out parameter while its bool result goes to multAttribSuccess.
      List<AttributeItem> items;multAttribSuccess = mInstance.GetMultipleAttribute(ids, out items);
      

      int multAttribSuccessSize = 0;
      // Here the bool comes before the items in both sizing and encoding, the reverse of the
      // resource-then-flag order used by the lookup calls above.
      multAttribSuccessSize += BoolMarshaller.SizeOf(multAttribSuccess);
      multAttribSuccessSize += AttributeItemsMarshaller.SizeOf(items);

      // Allocate output stream.
      ret = ch.Allocate(multAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, multAttribSuccess, ch);
      AttributeItemsMarshaller.Encode(ret.Writer, items, ch);
      break;
    
    
    // Reads one bool argument and returns the full attribute list, with no success flag.
    case FunctionID.RESOURCE_GET_ALL_ATTRIBUTES:
      
      // Chooses whether the returned values are converted.
      bool convert = BoolMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.
      
      List<AttributeItem> allAttributes = mInstance.GetAllAttributes(convert);

      
      int allAttributesSize = 0;
      allAttributesSize += AttributeItemsMarshaller.SizeOf(allAttributes);

      // Allocate output stream.
      ret = ch.Allocate(allAttributesSize);

      // Marshall output stream.
      AttributeItemsMarshaller.Encode(ret.Writer, allAttributes, ch);
      break;
    
    
    // Takes a list of path strings. Like GET_MULTIPLE_ATTRIBUTE, it replies with the bool first
    // and the items after it.
    case FunctionID.RESOURCE_GET_MULTIPLE_ATTRIBUTE_BY_PATH:
      
      List<string> attributePaths = AttributePathsMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool multPathAttribSuccess;
      
      List<AttributeItem> items2;multPathAttribSuccess = mInstance.GetMultipleAttributeByPath(attributePaths, out items2);
      

      int multPathAttribSuccessSize = 0;
      multPathAttribSuccessSize += BoolMarshaller.SizeOf(multPathAttribSuccess);
      multPathAttribSuccessSize += AttributeItemsMarshaller.SizeOf(items2);

      // Allocate output stream.
      ret = ch.Allocate(multPathAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, multPathAttribSuccess, ch);
      AttributeItemsMarshaller.Encode(ret.Writer, items2, ch);
      break;
    
    
    // A list of AttributeItem in, a single bool out.
    case FunctionID.RESOURCE_SET_MULTIPLE_ATTRIBUTE:
      
      List<AttributeItem> items3 = AttributeItemsMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setMultAttribSuccess = mInstance.SetMultipleAttribute(items3);
      

      int setMultAttribSuccessSize = 0;
      setMultAttribSuccessSize += BoolMarshaller.SizeOf(setMultAttribSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setMultAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setMultAttribSuccess, ch);
      break;
    
    
    // A list of AttributeItemByPath in, a single bool out.
    case FunctionID.RESOURCE_SET_MULTIPLE_ATTRIBUTE_BY_PATH:
      
      List<AttributeItemByPath> items4 = AttributeItemsByPathMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      // Retrieve operation parameters from stream end.      
      bool setMultPathAttribSuccess = mInstance.SetMultipleAttributeByPath(items4);
      

      int setMultPathAttribSuccessSize = 0;
      setMultPathAttribSuccessSize += BoolMarshaller.SizeOf(setMultPathAttribSuccess);

      // Allocate output stream.
      ret = ch.Allocate(setMultPathAttribSuccessSize);

      // Marshall output stream.
      BoolMarshaller.Encode(ret.Writer, setMultPathAttribSuccess, ch);
      break;
    
    
    // No arguments; the reply is one int.
    case FunctionID.RESOURCE_GET_UNIQUE_IDENTIFIER:
      ch.Free(data);
      
      // Retrieve operation parameters from stream end.
      
      int uniqueIdentifier = mInstance.GetUniqueIdentifier();

      
      int uniqueIdentifierSize = 0;
      uniqueIdentifierSize += IntMarshaller.SizeOf(uniqueIdentifier);

      // Allocate output stream.
      ret = ch.Allocate(uniqueIdentifierSize);

      // Marshall output stream.
      IntMarshaller.Encode(ret.Writer, uniqueIdentifier, ch);
      break;
    
    
    // One attribute id in; the instance is called and an empty reply goes back.
    case FunctionID.RESOURCE_DEPRECATED_FORCE_ATTRIBUTE_CHANGED_FOR_ENGINE_INFORMATION_ONLY:
      
      int forcedAttributeId = IntMarshaller.Decode(data.Reader, ch);

      ch.Free(data);

      
      mInstance.DeprecatedForceAttributeChangedForEngineInformationOnly(forcedAttributeId);

      ret = ch.Allocate(0);
      break;
    
    
    // Any function id without a case lands here and is reported with its number through Dus.Fatal.
    // The request is not freed on this branch.
    default:
      Dus.Fatal("Unsupported method: " + functionId);
      break;
  }

  // Returns the reply stream for the caller to send; it is null after the ADD_REF and default
  // branches.
  return ret;
}


/// <summary>
/// Increase reference count for this stub.
/// </summary>
public void IncreaseReferenceCount()
{
  // Raises the count by one with no lock of its own, unlike the count in NotifyResourceProxy.
  mReferenceCount++;
}


/// <summary>
/// Decrease reference count for this stub.
/// </summary>
/// \param amount the amount of references to remove
public int DecreaseReferenceCount(int amount)
{
  // Subtracts the whole amount at once and returns what is left. For example, a count of 3 with
  // amount 2 leaves 1. With amount 4 it gives -1, and the assertion below fails.
  mReferenceCount -= amount;

  // Checks that the count never drops below zero; a count of exactly zero passes.
  Dus.Assert(mReferenceCount >= 0, "Negative reference count");

  // The remaining count is returned so that the caller can act when it reaches zero.
  return mReferenceCount;
}


/// <summary>
/// The REMOVE_REF branch comes through here. It hands the stub, the amount and the IResource type
/// to the connection handler instead of changing mReferenceCount directly.
/// </summary>
private void DecreaseReferenceCountLocked(int amount)
{
  mConnection.DecreaseStubReferenceCount(this, amount, typeof(IResource));
}


/// <summary>
/// Starts at one, so a new stub already counts one reference before any message arrives.
/// </summary>
private int mReferenceCount = 1;
}

} // namespace
