/*
 * Acts as a client-side proxy for a remote resource object in the module the constructor resolves
 * by the name persisti. Each interface method packs a request into a ByteStream, sends it through
 * the shared ConnectionHandler and unpacks the reply. Every request, the release message included,
 * starts with the same header in the same order: the stub id that names the remote object, the
 * module id byte, and the MethodId value. The arguments follow in signature order. Send hands back
 * a reply stream; outputs are decoded from it in the order the remote side writes them, and the
 * stream is then returned with Free. The remote reference is dropped by ReleaseReferences, called
 * directly or from the finalizer, which is why each call ends by keeping the proxy reachable.
 */
namespace Ixvera.IFace.Persisti
{
    using System;
    using System.Collections.Generic;

    using Ixvera.Proglibs.Ipc2;
    using Ixvera.Proglibs.Dus;

    internal class ResourceProxy : IResource, IProxy
    {
        /// <summary>
        /// Set to true as the first step of ReleaseReferences. The finalizer checks it, so a proxy
        /// that was released explicitly does not send a second release message when it is later
        /// collected.
        /// </summary>
        private bool mDisposed = false;

        /// <summary>
        /// Identifier of the remote object this proxy stands for. It is written first in every
        /// request header and is the key passed to RemoveProxy when the proxy is released.
        /// </summary>
        internal int StubId { get; private set; }

        /// <summary>
        /// Connection every request goes through: Allocate gives the request buffer, Send returns
        /// the reply and Free takes the reply back. It is also handed to every Encode and Decode
        /// call, so the marshallers work against the same connection.
        /// </summary>
        private ConnectionHandler mConnectionHandler;

        /// <summary>
        /// Number of references this proxy reports to the remote side when it is released. It
        /// starts at 1 and only IncreaseReferenceCount raises it. ReleaseReferences sends the whole
        /// value at once, so after two increments the release message carries 3.
        /// </summary>
        private int mReferenceCount = 1;

        /// <summary>
        /// Module id byte looked up once in the constructor. It is written second in every request
        /// header, between the stub id and the method id, and it does not change afterwards.
        /// </summary>
        private byte mModuleId;

        /// <summary>
        /// Binds the proxy to a remote stub id and a connection. The module id lookup runs here, on
        /// the handler, so the handler must be usable when the proxy is built. Any later request
        /// reuses the byte found here and does not look it up again.
        /// </summary>
        internal ResourceProxy(int stubId, ConnectionHandler connectionHandler)
        {
            // StubId has a private setter, so this constructor is the only place that assigns it.
            // The value stays fixed for the proxy's whole life.
            this.StubId = stubId;
            this.mConnectionHandler = connectionHandler;
            // The name passed here selects which module the header's module byte addresses. All
            // methods below send the same byte.
            this.mModuleId = this.mConnectionHandler.GetModuleId(@"persisti");
        }

        /// <summary>
        /// Releases the remote reference for proxies that were never released explicitly. It runs
        /// on the finalizer thread, so the release sits inside a catch that discards any exception,
        /// including one from a send over a connection that has already failed.
        /// </summary>
        ~ResourceProxy()
        {
            try
            {
                // Skipped once ReleaseReferences has run, because that call set mDisposed before
                // sending and already removed the proxy from the handler.
                if (!this.mDisposed)
                {
                    ReleaseReferences();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gives up this proxy's references on the remote side and unregisters it locally.
        /// mDisposed is set before anything else, so a later finalizer run does nothing even if the
        /// send below throws. The release message goes out only while the handler reports a
        /// connection. RemoveProxy runs whether or not the connection is up, as long as nothing
        /// before it throws.
        /// </summary>
        public void ReleaseReferences()
        {
            this.mDisposed = true;

            // When the connection is down there is no remote side to tell, so the message is
            // skipped and only the local removal below takes place.
            if (this.mConnectionHandler.IsConnected)
            {
                // Nine bytes for the header shared by all requests (Int32 stub id, byte module id,
                // Int32 method id), plus four for the Int32 reference count, which is the only
                // argument. That gives 13.
                Int32 dataSize = 9 + 4;


                ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
                IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
                ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);
                // This method id is never sent by the interface methods. It tells the remote side
                // that this message releases references instead of calling a resource method.
                IntMarshaller.Encode(stream.Writer, (Int32)MethodId.RELEASE_REFERENCES, this.mConnectionHandler);
                // Sends the accumulated count, not a single decrement. With mReferenceCount at 3,
                // the remote side is told in one message to drop three references.
                IntMarshaller.Encode(stream.Writer, this.mReferenceCount, this.mConnectionHandler);

                // The reply carries nothing to read, so it is freed at once, without the null
                // check that methods with outputs perform.
                ByteStream recv = this.mConnectionHandler.Send(stream, true);
                this.mConnectionHandler.Free(recv);
            }
            // Drops the handler's registration for this stub id, so the handler no longer returns
            // this proxy for it.
            this.mConnectionHandler.RemoveProxy(this.StubId);
        }

        /// <summary>
        /// Adds one to the count that ReleaseReferences later sends. The lock on the instance keeps
        /// two threads that increment at the same time from losing an update.
        /// </summary>
        public void IncreaseReferenceCount()
        {
            lock (this)
            {
                this.mReferenceCount++;
            }
        }

        /// <summary>
        /// Returns the connection this proxy sends through, so code that holds the proxy can reach
        /// the same handler.
        /// </summary>
        public ConnectionHandler GetConnectionHandler()
        {
            return this.mConnectionHandler;
        }

        /// <summary>
        /// Asks the remote object for its resource id. It shows the steps every value-returning
        /// call follows: size the buffer, write the stub id, module id and method id, send and get
        /// the reply, check that a reply arrived, decode the outputs, free the reply, and keep the
        /// proxy reachable up to that point.
        /// </summary>
        public Int32 GetResourceId()
        {
            // Base size of every request, covering the header written by the next three Encode
            // calls. Methods with arguments add each argument's SizeOf to it before allocating.
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            // The stub id comes first so the remote side can find the target object before it
            // reads anything else.
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            // The method id is the last header field. The remote side uses it to choose which
            // operation to run and how many arguments to read after it.
            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetResourceId, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            // A null reply means the connection was lost during the call. Methods that read
            // outputs check this before decoding, while the void methods skip the check.
            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetResourceId\u0027 has a return value or out params!");

            // The reply holds only the Int32 result, so one Decode reads all of it.
            System.Int32 result = IntMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            // Free returns the reply stream to the handler. It must come after the last Decode,
            // because the decoded values are read from that stream.
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            // Keeps the proxy reachable until the reply has been read. Without it the proxy could
            // become unreachable once its fields were read above, and the finalizer could then
            // send the release message for this stub while the call is still running.
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Fetches the resource's path string. The request has the same header-only shape as
        /// GetResourceId and only the method id differs. The reply is read by StringMarshaller
        /// instead of as an Int32.
        /// </summary>
        public System.String GetResourcePath()
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetResourcePath, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetResourcePath\u0027 has a return value or out params!");

            // Whatever StringMarshaller decodes is returned unchanged. The proxy does no further
            // checks on the path.
            System.String result = StringMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Returns the number of children as reported by the remote side, read as one Int32. The
        /// proxy keeps no local copy of the children, so each call is a fresh round trip.
        /// </summary>
        public System.Int32 GetNofChildResources()
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetNofChildResources, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetNofChildResources\u0027 has a return value or out params!");

            System.Int32 result = IntMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Asks the remote object to create a child from an id and a properties value, and reports
        /// success through the out flag. The buffer size is the nine-byte header plus the
        /// marshalled size of both arguments. It is computed before allocation so the encodes below
        /// fit.
        /// </summary>
        public IResource CreateChildResource(System.Int32 id, ResourceProperties properties, out System.Boolean success)

        {
            Int32 dataSize = 9;

            // Each argument's SizeOf is added for every Encode made below. An argument that is
            // encoded but not counted here would not fit in the allocated buffer.
            dataSize += IntMarshaller.SizeOf(id);
            dataSize += ResourcePropertiesMarshaller.SizeOf(properties);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_CreateChildResource, this.mConnectionHandler);

            // Arguments follow the header in signature order, id before properties. The remote
            // side reads them by position, not by name.
            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            ResourcePropertiesMarshaller.Encode(stream.Writer, properties, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            // Checked before the two decodes below, since a missing reply leaves nothing to read
            // either output from.
            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.CreateChildResource\u0027 has a return value or out params!");

            // The reply holds the resource first and the success flag second. Decoding them in the
            // other order would misread both values.
            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            // success is always assigned from the reply, so on return it reports the remote
            // outcome, not a local check.
            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Passes another resource to the remote object to be added as a child, and returns the
        /// remote boolean. The argument is both sized and written by ResourceMarshaller.
        /// </summary>
        public System.Boolean AddChildResource(IResource newResource)
        {
            Int32 dataSize = 9;

            // The size of a resource argument depends on how ResourceMarshaller encodes it, so it
            // is asked here instead of being assumed fixed.
            dataSize += ResourceMarshaller.SizeOf(newResource);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_AddChildResource, this.mConnectionHandler);

            ResourceMarshaller.Encode(stream.Writer, newResource, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.AddChildResource\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            // The argument is kept alive as well as the proxy. If newResource is itself a proxy,
            // its finalizer could otherwise release its remote reference while the request that
            // names it is still in progress.
            GC.KeepAlive(newResource);
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Sends two resources, the one to replace and its replacement, in that order, and returns
        /// the remote boolean. The buffer size is 9 plus ResourceMarshaller's size for each of the
        /// two arguments.
        /// </summary>
        public System.Boolean ReplaceChildResource(IResource orgResource, IResource newResource)
        {
            Int32 dataSize = 9;

            dataSize += ResourceMarshaller.SizeOf(orgResource);
            dataSize += ResourceMarshaller.SizeOf(newResource);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_ReplaceChildResource, this.mConnectionHandler);

            // The original resource is written before the new one. Swapping these two lines would
            // reverse their roles on the remote side, because it reads them by position.
            ResourceMarshaller.Encode(stream.Writer, orgResource, this.mConnectionHandler);
            ResourceMarshaller.Encode(stream.Writer, newResource, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.ReplaceChildResource\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            // Both resource arguments are kept reachable until the reply is read, for the same
            // reason as the proxy itself.
            GC.KeepAlive(orgResource);
            GC.KeepAlive(newResource);
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Names a child resource to remove and returns the remote boolean. resourceToDelete is
        /// sized, encoded and kept alive the same way as the argument of AddChildResource.
        /// </summary>
        public System.Boolean RemoveChildResource(IResource resourceToDelete)
        {
            Int32 dataSize = 9;

            dataSize += ResourceMarshaller.SizeOf(resourceToDelete);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_RemoveChildResource, this.mConnectionHandler);

            ResourceMarshaller.Encode(stream.Writer, resourceToDelete, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.RemoveChildResource\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(resourceToDelete);
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Removes a child matched by an attribute id and a string value, and returns the remote
        /// boolean. The buffer size is the header plus the Int32 id plus StringMarshaller's size
        /// for the value. That last part depends on the string, so it is computed on each call.
        /// </summary>
        public System.Boolean RemoveChildResourceByAttributeValue(System.Int32 id, System.String value)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            // This size comes from the value actually passed in, so a longer string makes a larger
            // request buffer.
            dataSize += StringMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_RemoveChildResourceByAttributeValue, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            // The value string follows the id. This order matches both the SizeOf sum above and
            // the order in which the remote side reads the arguments.
            StringMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.RemoveChildResourceByAttributeValue\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Asks the remote object to remove all of its children. The method has no return value or
        /// out parameter, so nothing is decoded and the reply is freed without the null check.
        /// </summary>
        public void RemoveAllChildResources()
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_RemoveAllChildResources, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            // The reply is freed unread. The caller learns nothing about the outcome from this
            // call.
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            // Even with no outputs, the proxy must stay reachable until the round trip ends, so
            // the finalizer cannot release the stub mid-call.
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Returns the remote answer on whether this resource has a parent. The request is header
        /// only and the reply is a single boolean.
        /// </summary>
        public System.Boolean HasParentResource()
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_HasParentResource, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.HasParentResource\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Fetches the parent resource together with a success flag. The resource is decoded before
        /// the flag because that is their order in the reply. Both are read with this proxy's
        /// connection handler.
        /// </summary>
        public IResource GetParentResource(out System.Boolean success)
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetParentResource, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetParentResource\u0027 has a return value or out params!");

            // The resource is decoded first and the success flag read right after it. The two
            // Decode calls must stay in this order.
            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Asks whether a child with the given id exists. The id is the only argument, so the size
        /// is the header plus IntMarshaller's size for one Int32.
        /// </summary>
        public System.Boolean HasChildResource(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_HasChildResource, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.HasChildResource\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Returns the child with the given id as decoded from the reply. Unlike the path and
        /// attribute lookups, it has no success out parameter, so the caller gets only what
        /// ResourceMarshaller decodes.
        /// </summary>
        public IResource GetChildResource(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetChildResource, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetChildResource\u0027 has a return value or out params!");

            // The resource is the whole reply here, so no second Decode follows.
            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Looks up a child by a path string and reports success through the out flag. The request
        /// grows with the path, since StringMarshaller.SizeOf of the path is added to the nine-byte
        /// header.
        /// </summary>
        public IResource GetChildResourceByPath(System.String path, out System.Boolean success)

        {
            Int32 dataSize = 9;

            dataSize += StringMarshaller.SizeOf(path);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetChildResourceByPath, this.mConnectionHandler);

            // The path is the only argument. It is written right after the header, in the space
            // reserved by the SizeOf call above.
            StringMarshaller.Encode(stream.Writer, path, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetChildResourceByPath\u0027 has a return value or out params!");

            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Finds a child by attribute id and string value. The arguments go out as id then value,
        /// and the reply is read as the resource, then the success flag.
        /// </summary>
        public IResource GetChildResourceByAttributeValue(System.Int32 id, System.String value, out System.Boolean success)

        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += StringMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetChildResourceByAttributeValue, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            StringMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetChildResourceByAttributeValue\u0027 has a return value or out params!");

            // Decode order mirrors the other lookups that have an out flag: the resource first,
            // then success.
            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Same request and reply layout as GetChildResourceByAttributeValue, and only the method
        /// id differs. Any difference in how the value is matched comes from the remote side, not
        /// from this proxy.
        /// </summary>
        public IResource GetChildResourceByUnconvertedAttributeValue(System.Int32 id, System.String value, out System.Boolean success)

        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += StringMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetChildResourceByUnconvertedAttributeValue, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            StringMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetChildResourceByUnconvertedAttributeValue\u0027 has a return value or out params!");

            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Returns the first child and a success flag in a header-only request. Together with
        /// GetNextChildResource, which takes the current child and returns the following one, this
        /// lets callers step through the children one round trip at a time.
        /// </summary>
        public IResource GetFirstChildResource(out System.Boolean success)
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetFirstChildResource, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetFirstChildResource\u0027 has a return value or out params!");

            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Returns the child after current, plus a success flag. The current resource is sent as
        /// the argument, so it is sized and encoded with ResourceMarshaller and kept alive until
        /// the reply has been read.
        /// </summary>
        public IResource GetNextChildResource(IResource current, out System.Boolean success)

        {
            Int32 dataSize = 9;

            dataSize += ResourceMarshaller.SizeOf(current);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetNextChildResource, this.mConnectionHandler);

            // Only the current child is sent. The proxy holds no position of its own, so each step
            // depends on the resource the caller passes in.
            ResourceMarshaller.Encode(stream.Writer, current, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetNextChildResource\u0027 has a return value or out params!");

            IResource result  = ResourceMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            // current is kept reachable because the request refers to it. If it were a proxy
            // finalized mid-call, its remote reference could be released before the remote side
            // used it.
            GC.KeepAlive(current);
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Fetches all children in one round trip, instead of one call per child as with the first
        /// and next pair. ResourceItemsMarshaller decodes the whole list from the reply.
        /// </summary>
        public System.Collections.Generic.List<IResource> GetAllChildResources()
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetAllChildResources, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetAllChildResources\u0027 has a return value or out params!");

            // The list is built entirely from the reply, before Free releases the stream it was
            // read from.
            System.Collections.Generic.List<IResource> result  = ResourceItemsMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Sends a header-only request with the trigger method id. There is nothing to read, so the
        /// reply is freed without the null check.
        /// </summary>
        public void TriggerResourceUpdatedNotification()
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_TriggerResourceUpdatedNotification, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Registers a notify handler for attribute changes with the remote object. The handler is
        /// written by NotifyAttributeMarshaller and kept alive until the reply, so it cannot be
        /// collected while the request that refers to it is in flight.
        /// </summary>
        public void SubscribeAttributeChanged(INotifyAttribute notifyHandler)
        {
            Int32 dataSize = 9;

            // The handler's encoded size comes from its marshaller and is added to the header
            // size, as for any other argument.
            dataSize += NotifyAttributeMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SubscribeAttributeChanged, this.mConnectionHandler);

            NotifyAttributeMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            // The handler object is the caller's, and keeping it alive here covers only the span
            // of this call. How long it lives afterwards is up to its owner.
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Counterpart of SubscribeAttributeChanged under the unsubscribe method id. The handler is
        /// sized, encoded and kept alive through the same marshaller as in the subscribe call.
        /// </summary>
        public void UnsubscribeAttributeChanged(INotifyAttribute notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyAttributeMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_UnsubscribeAttributeChanged, this.mConnectionHandler);

            NotifyAttributeMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Registers an INotifyResource handler for resource-added events. It is sized and encoded
        /// by NotifyResourceMarshaller, and the reply is freed unread because the call returns
        /// nothing.
        /// </summary>
        public void SubscribeResourceAdded(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SubscribeResourceAdded, this.mConnectionHandler);

            // The handler is the only argument. It follows the header directly, as the SizeOf sum
            // above allows for.
            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Removes a resource-added handler. The request layout matches SubscribeResourceAdded, and
        /// only the method id tells the remote side which one is meant.
        /// </summary>
        public void UnsubscribeResourceAdded(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_UnsubscribeResourceAdded, this.mConnectionHandler);

            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Registers a handler for resource-removed events. It is the same NotifyResourceMarshaller
        /// request as the other resource subscriptions, under its own method id.
        /// </summary>
        public void SubscribeResourceRemoved(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SubscribeResourceRemoved, this.mConnectionHandler);

            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Removes a resource-removed handler. It mirrors SubscribeResourceRemoved, with the
        /// handler encoded the same way and the reply freed unread.
        /// </summary>
        public void UnsubscribeResourceRemoved(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_UnsubscribeResourceRemoved, this.mConnectionHandler);

            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Registers a handler for resource-replaced events. Like the other subscribe calls it has
        /// no return value, so success or failure is not reported back to the caller.
        /// </summary>
        public void SubscribeResourceReplaced(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SubscribeResourceReplaced, this.mConnectionHandler);

            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Removes a resource-replaced handler, using the same one-argument layout as its subscribe
        /// counterpart.
        /// </summary>
        public void UnsubscribeResourceReplaced(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_UnsubscribeResourceReplaced, this.mConnectionHandler);

            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Registers a handler for resource-updated events. TriggerResourceUpdatedNotification uses
        /// a separate method id from this subscription.
        /// </summary>
        public void SubscribeResourceUpdated(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SubscribeResourceUpdated, this.mConnectionHandler);

            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Removes a resource-updated handler. It is the last of the four subscribe and unsubscribe
        /// pairs for INotifyResource, and all eight use the same request shape.
        /// </summary>
        public void UnsubscribeResourceUpdated(INotifyResource notifyHandler)
        {
            Int32 dataSize = 9;

            dataSize += NotifyResourceMarshaller.SizeOf(notifyHandler);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_UnsubscribeResourceUpdated, this.mConnectionHandler);

            NotifyResourceMarshaller.Encode(stream.Writer, notifyHandler, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(notifyHandler);
            GC.KeepAlive(this);
            #endregion
        }

        /// <summary>
        /// Sends an AttributeItem to be created on the remote object and returns the remote
        /// boolean. The item's encoded size comes from AttributeItemMarshaller and depends on its
        /// contents.
        /// </summary>
        public System.Boolean CreateAttribute(AttributeItem attrItem)
        {
            Int32 dataSize = 9;

            dataSize += AttributeItemMarshaller.SizeOf(attrItem);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_CreateAttribute, this.mConnectionHandler);

            AttributeItemMarshaller.Encode(stream.Writer, attrItem, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.CreateAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Deletes the attribute with the given id on the remote side and returns the remote
        /// boolean. The only argument is one Int32.
        /// </summary>
        public System.Boolean DeleteAttribute(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_DeleteAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.DeleteAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Asks whether an attribute with the given id exists. The request is the header plus one
        /// Int32, and the reply is a single boolean.
        /// </summary>
        public System.Boolean HasAttribute(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_HasAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.HasAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads a string attribute addressed by an id path. The path string is the only argument,
        /// and the reply is read as the string first, then the success flag.
        /// </summary>
        public System.String GetStringAttributeByPath(System.String idPath, out System.Boolean success)

        {
            Int32 dataSize = 9;

            dataSize += StringMarshaller.SizeOf(idPath);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetStringAttributeByPath, this.mConnectionHandler);

            StringMarshaller.Encode(stream.Writer, idPath, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetStringAttributeByPath\u0027 has a return value or out params!");

            // The string is decoded before the success flag. The out value and the result come
            // from the same reply stream in this order.
            System.String result  = StringMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads a string attribute by id. It has no success out parameter, so the returned string
        /// is all the caller gets back.
        /// </summary>
        public System.String GetStringAttribute(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetStringAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetStringAttribute\u0027 has a return value or out params!");

            System.String result  = StringMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads a string attribute by id with the same request and reply layout as
        /// GetStringAttribute. It differs only in its method id and in the second argument passed
        /// to Send.
        /// </summary>
        public System.String GetStringAttributeSecret(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetStringAttributeSecret, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            // false is passed as the second Send argument. The only other call to do this is
            // SetStringAttributeSecret; every other request in this class passes true.
            ByteStream recv = this.mConnectionHandler.Send(stream, false);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetStringAttributeSecret\u0027 has a return value or out params!");

            System.String result  = StringMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads a string attribute by id and also reports success. The reply is read as the
        /// string, then the flag, as in the other methods that return a value and an out flag.
        /// </summary>
        public System.String GetStringAttributeUnconverted(System.Int32 id, out System.Boolean success)

        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetStringAttributeUnconverted, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetStringAttributeUnconverted\u0027 has a return value or out params!");

            System.String result  = StringMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            success = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads an Int32 attribute by id. The request is the header plus one Int32, and the reply
        /// is one Int32.
        /// </summary>
        public System.Int32 GetIntAttribute(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetIntAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetIntAttribute\u0027 has a return value or out params!");

            System.Int32 result = IntMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads a boolean attribute by id. The request layout is the same as GetIntAttribute; only
        /// the method id and the decoder differ.
        /// </summary>
        public System.Boolean GetBooleanAttribute(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetBooleanAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetBooleanAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Writes a string attribute and returns the remote boolean. The size is 9 plus the id's
        /// Int32 size plus the value's string size, and the arguments go out as id, then value.
        /// </summary>
        public System.Boolean SetStringAttribute(System.Int32 id, System.String value)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += StringMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SetStringAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            // The value string follows the id, the same order used by every attribute setter in
            // this class.
            StringMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.SetStringAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Writes a string attribute using the secret method id. The arguments and reply match
        /// SetStringAttribute, but Send gets false as its second argument, like
        /// GetStringAttributeSecret.
        /// </summary>
        public System.Boolean SetStringAttributeSecret(System.Int32 id, System.String value)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += StringMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SetStringAttributeSecret, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            StringMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, false);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.SetStringAttributeSecret\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Writes a string attribute using the unconverted method id. The request and reply layout
        /// is identical to SetStringAttribute.
        /// </summary>
        public System.Boolean SetStringAttributeUnconverted(System.Int32 id, System.String value)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += StringMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SetStringAttributeUnconverted, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            StringMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.SetStringAttributeUnconverted\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Writes an Int32 attribute. Both id and value go through IntMarshaller, so at four bytes
        /// per Int32, as the release message's 9 + 4 implies, the request is 9 + 4 + 4 = 17 bytes.
        /// </summary>
        public System.Boolean SetIntAttribute(System.Int32 id, System.Int32 value)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += IntMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SetIntAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            IntMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.SetIntAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Writes a boolean attribute. The id is sized as an Int32 and the value by BoolMarshaller,
        /// and they are written in that order after the header.
        /// </summary>
        public System.Boolean SetBooleanAttribute(System.Int32 id, System.Boolean value)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += BoolMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SetBooleanAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            BoolMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.SetBooleanAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Same arguments, sizes and reply as SetIntAttribute, sent under a different method id.
        /// </summary>
        public System.Boolean DeprecatedSetIntAttribute(System.Int32 id, System.Int32 value)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);
            dataSize += IntMarshaller.SizeOf(value);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_DeprecatedSetIntAttribute, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);
            IntMarshaller.Encode(stream.Writer, value, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.DeprecatedSetIntAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads several attributes by id in one round trip. Unlike the methods that return a value
        /// and an out flag, the reply carries the boolean result first and then the list assigned
        /// to attrValues.
        /// </summary>
        public System.Boolean GetMultipleAttribute(System.Collections.Generic.List<System.Int32> ids, out System.Collections.Generic.List<AttributeItem> attrValues)
        {
            Int32 dataSize = 9;

            // The id list is sized as a whole by AttributeIdsMarshaller, so a longer list makes a
            // larger request.
            dataSize += AttributeIdsMarshaller.SizeOf(ids);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetMultipleAttribute, this.mConnectionHandler);

            AttributeIdsMarshaller.Encode(stream.Writer, ids, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetMultipleAttribute\u0027 has a return value or out params!");

            // The boolean comes first in this reply. Reading the list first, as the
            // resource-plus-flag methods do, would misread the stream.
            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            attrValues  = AttributeItemsMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Fetches all attributes as a list. The convert flag is the only argument and is passed
        /// through to the remote side unchanged.
        /// </summary>
        public System.Collections.Generic.List<AttributeItem> GetAllAttributes(System.Boolean convert)
        {
            Int32 dataSize = 9;

            dataSize += BoolMarshaller.SizeOf(convert);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetAllAttributes, this.mConnectionHandler);

            BoolMarshaller.Encode(stream.Writer, convert, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetAllAttributes\u0027 has a return value or out params!");

            System.Collections.Generic.List<AttributeItem> result  = AttributeItemsMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Reads several attributes by path in one round trip. The path list is sized and written
        /// by AttributePathsMarshaller, and the reply is read as the boolean, then the attribute
        /// list.
        /// </summary>
        public System.Boolean GetMultipleAttributeByPath(System.Collections.Generic.List<System.String> paths, out System.Collections.Generic.List<AttributeItem> attrValues)
        {
            Int32 dataSize = 9;

            dataSize += AttributePathsMarshaller.SizeOf(paths);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetMultipleAttributeByPath, this.mConnectionHandler);

            AttributePathsMarshaller.Encode(stream.Writer, paths, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetMultipleAttributeByPath\u0027 has a return value or out params!");

            // Same reply order as GetMultipleAttribute: the boolean result first, then the list of
            // items.
            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            attrValues  = AttributeItemsMarshaller.Decode(recv.Reader, this.mConnectionHandler);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Writes a list of attribute items in one request and returns the remote boolean.
        /// AttributeItemsMarshaller sizes and encodes the whole list.
        /// </summary>
        public System.Boolean SetMultipleAttribute(System.Collections.Generic.List<AttributeItem> items)
        {
            Int32 dataSize = 9;

            dataSize += AttributeItemsMarshaller.SizeOf(items);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SetMultipleAttribute, this.mConnectionHandler);

            AttributeItemsMarshaller.Encode(stream.Writer, items, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.SetMultipleAttribute\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Writes attribute items addressed by path in one request. The list is written by
        /// AttributeItemsByPathMarshaller and the reply is a single boolean.
        /// </summary>
        public System.Boolean SetMultipleAttributeByPath(System.Collections.Generic.List<AttributeItemByPath> items)
        {
            Int32 dataSize = 9;

            dataSize += AttributeItemsByPathMarshaller.SizeOf(items);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_SetMultipleAttributeByPath, this.mConnectionHandler);

            AttributeItemsByPathMarshaller.Encode(stream.Writer, items, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.SetMultipleAttributeByPath\u0027 has a return value or out params!");

            System.Boolean result = BoolMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Returns the Int32 the remote side reports as this resource's unique identifier. The
        /// request is header only and separate from GetResourceId, with its own method id.
        /// </summary>
        public System.Int32 GetUniqueIdentifier()
        {
            Int32 dataSize = 9;

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_GetUniqueIdentifier, this.mConnectionHandler);

            // Do not add Marshaller.EncodeXXX code for input parameters here because this function does't have any...

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            Dus.Assert(recv != null, "The connection was lost unexpectedly during method call but \u0027Resource.GetUniqueIdentifier\u0027 has a return value or out params!");

            System.Int32 result = IntMarshaller.Decode(recv.Reader, this.mConnectionHandler);
            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion

            return result;
        }

        /// <summary>
        /// Sends one Int32 id under its own method id and returns nothing. The reply is freed
        /// unread and without the null check.
        /// </summary>
        public void DeprecatedForceAttributeChangedForEngineInformationOnly(System.Int32 id)
        {
            Int32 dataSize = 9;

            dataSize += IntMarshaller.SizeOf(id);

            ByteStream stream = this.mConnectionHandler.Allocate(dataSize);
            
            IntMarshaller.Encode(stream.Writer, this.StubId, this.mConnectionHandler);
            
            ByteMarshaller.Encode(stream.Writer, this.mModuleId, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, (Int32)MethodId.Resource_DeprecatedForceAttributeChangedForEngineInformationOnly, this.mConnectionHandler);

            IntMarshaller.Encode(stream.Writer, id, this.mConnectionHandler);

            ByteStream recv = this.mConnectionHandler.Send(stream, true);

            mConnectionHandler.Free(recv);

            #region Force referenced objects to stay alive so they are not garbage collected
            GC.KeepAlive(this);
            #endregion
        }

        // MethodId must be unique together with interface Resource
        private enum MethodId
        {
            /// <summary>
            /// Only ReleaseReferences sends this id. None of the interface methods use it, so a
            /// release can never be mistaken for an ordinary call.
            /// </summary>
            RELEASE_REFERENCES = (int)FunctionID.RESOURCE__REMOVE_REF,
            /// <summary>
            /// Each of the other members maps one proxy method to its FunctionID value. That int is
            /// what goes on the wire after the module id, so changing a mapping changes which
            /// remote operation a method invokes.
            /// </summary>
            Resource_GetResourceId = (int)FunctionID.RESOURCE_GET_RESOURCE_ID,
            Resource_GetResourcePath = (int)FunctionID.RESOURCE_GET_RESOURCE_PATH,
            Resource_GetNofChildResources = (int)FunctionID.RESOURCE_GET_NOF_CHILD_RESOURCES,
            Resource_CreateChildResource = (int)FunctionID.RESOURCE_CREATE_CHILD_RESOURCE,
            Resource_AddChildResource = (int)FunctionID.RESOURCE_ADD_CHILD_RESOURCE,
            Resource_ReplaceChildResource = (int)FunctionID.RESOURCE_REPLACE_CHILD_RESOURCE,
            Resource_RemoveChildResource = (int)FunctionID.RESOURCE_REMOVE_CHILD_RESOURCE,
            Resource_RemoveChildResourceByAttributeValue = (int)FunctionID.RESOURCE_REMOVE_CHILD_RESOURCE_BY_ATTRIBUTE_VALUE,
            Resource_RemoveAllChildResources = (int)FunctionID.RESOURCE_REMOVE_ALL_CHILD_RESOURCES,
            Resource_HasParentResource = (int)FunctionID.RESOURCE_HAS_PARENT_RESOURCE,
            Resource_GetParentResource = (int)FunctionID.RESOURCE_GET_PARENT_RESOURCE,
            Resource_HasChildResource = (int)FunctionID.RESOURCE_HAS_CHILD_RESOURCE,
            Resource_GetChildResource = (int)FunctionID.RESOURCE_GET_CHILD_RESOURCE,
            Resource_GetChildResourceByPath = (int)FunctionID.RESOURCE_GET_CHILD_RESOURCE_BY_PATH,
            Resource_GetChildResourceByAttributeValue = (int)FunctionID.RESOURCE_GET_CHILD_RESOURCE_BY_ATTRIBUTE_VALUE,
            Resource_GetChildResourceByUnconvertedAttributeValue = (int)FunctionID.RESOURCE_GET_CHILD_RESOURCE_BY_UNCONVERTED_ATTRIBUTE_VALUE,
            Resource_GetFirstChildResource = (int)FunctionID.RESOURCE_GET_FIRST_CHILD_RESOURCE,
            Resource_GetNextChildResource = (int)FunctionID.RESOURCE_GET_NEXT_CHILD_RESOURCE,
            Resource_GetAllChildResources = (int)FunctionID.RESOURCE_GET_ALL_CHILD_RESOURCES,
            Resource_TriggerResourceUpdatedNotification = (int)FunctionID.RESOURCE_TRIGGER_RESOURCE_UPDATED_NOTIFICATION,
            Resource_SubscribeAttributeChanged = (int)FunctionID.RESOURCE_SUBSCRIBE_ATTRIBUTE_CHANGED,
            Resource_UnsubscribeAttributeChanged = (int)FunctionID.RESOURCE_UNSUBSCRIBE_ATTRIBUTE_CHANGED,
            Resource_SubscribeResourceAdded = (int)FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_ADDED,
            Resource_UnsubscribeResourceAdded = (int)FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_ADDED,
            Resource_SubscribeResourceRemoved = (int)FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_REMOVED,
            Resource_UnsubscribeResourceRemoved = (int)FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_REMOVED,
            Resource_SubscribeResourceReplaced = (int)FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_REPLACED,
            Resource_UnsubscribeResourceReplaced = (int)FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_REPLACED,
            Resource_SubscribeResourceUpdated = (int)FunctionID.RESOURCE_SUBSCRIBE_RESOURCE_UPDATED,
            Resource_UnsubscribeResourceUpdated = (int)FunctionID.RESOURCE_UNSUBSCRIBE_RESOURCE_UPDATED,
            Resource_CreateAttribute = (int)FunctionID.RESOURCE_CREATE_ATTRIBUTE,
            Resource_DeleteAttribute = (int)FunctionID.RESOURCE_DELETE_ATTRIBUTE,
            Resource_HasAttribute = (int)FunctionID.RESOURCE_HAS_ATTRIBUTE,
            Resource_GetStringAttributeByPath = (int)FunctionID.RESOURCE_GET_STRING_ATTRIBUTE_BY_PATH,
            Resource_GetStringAttribute = (int)FunctionID.RESOURCE_GET_STRING_ATTRIBUTE,
            Resource_GetStringAttributeSecret = (int)FunctionID.RESOURCE_GET_STRING_ATTRIBUTE_SECRET,
            Resource_GetStringAttributeUnconverted = (int)FunctionID.RESOURCE_GET_STRING_ATTRIBUTE_UNCONVERTED,
            Resource_GetIntAttribute = (int)FunctionID.RESOURCE_GET_INT_ATTRIBUTE,
            Resource_GetBooleanAttribute = (int)FunctionID.RESOURCE_GET_BOOLEAN_ATTRIBUTE,
            Resource_SetStringAttribute = (int)FunctionID.RESOURCE_SET_STRING_ATTRIBUTE,
            Resource_SetStringAttributeSecret = (int)FunctionID.RESOURCE_SET_STRING_ATTRIBUTE_SECRET,
            Resource_SetStringAttributeUnconverted = (int)FunctionID.RESOURCE_SET_STRING_ATTRIBUTE_UNCONVERTED,
            Resource_SetIntAttribute = (int)FunctionID.RESOURCE_SET_INT_ATTRIBUTE,
            Resource_SetBooleanAttribute = (int)FunctionID.RESOURCE_SET_BOOLEAN_ATTRIBUTE,
            Resource_DeprecatedSetIntAttribute = (int)FunctionID.RESOURCE_DEPRECATED_SET_INT_ATTRIBUTE,
            Resource_GetMultipleAttribute = (int)FunctionID.RESOURCE_GET_MULTIPLE_ATTRIBUTE,
            Resource_GetAllAttributes = (int)FunctionID.RESOURCE_GET_ALL_ATTRIBUTES,
            Resource_GetMultipleAttributeByPath = (int)FunctionID.RESOURCE_GET_MULTIPLE_ATTRIBUTE_BY_PATH,
            Resource_SetMultipleAttribute = (int)FunctionID.RESOURCE_SET_MULTIPLE_ATTRIBUTE,
            Resource_SetMultipleAttributeByPath = (int)FunctionID.RESOURCE_SET_MULTIPLE_ATTRIBUTE_BY_PATH,
            Resource_GetUniqueIdentifier = (int)FunctionID.RESOURCE_GET_UNIQUE_IDENTIFIER,
            Resource_DeprecatedForceAttributeChangedForEngineInformationOnly = (int)FunctionID.RESOURCE_DEPRECATED_FORCE_ATTRIBUTE_CHANGED_FOR_ENGINE_INFORMATION_ONLY,
        }
    }
}
