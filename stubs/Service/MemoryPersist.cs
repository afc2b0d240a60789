// Stand-in for the resource-store service, which can't be had: an in-memory IPersist whose
// sessions all work on one shared resource tree.
using System.Collections.Generic;

namespace Ixvera.IFace.Persisti.Service
{
  public class MemoryPersist : IPersist
  {
    /// <summary>
    /// Guards the whole tree. Notifications are sent after it is released, so a handler may call
    /// back into the service.
    /// </summary>
    internal readonly object mLock = new object();
    private Dictionary<int, MemoryResource> mResources = new Dictionary<int, MemoryResource>();
    private int mNextUniqueId = 0;

    public MemoryPersist()
    {
      Root = new MemoryResource(this, 0, new ResourceProperties());
    }

    internal MemoryResource Root { get; private set; }

    /// <summary>
    /// The names of the registered clients.
    /// </summary>
    public List<string> Clients { get; } = new List<string>();

    public IServerSession RegisterClient(string name)
    {
      lock (mLock)
      {
        Clients.Add(name);
      }
      return new MemorySession(this, name);
    }

    /// <summary>
    /// Gives the resource its unique identifier.
    /// </summary>
    internal int Register(MemoryResource resource)
    {
      lock (mLock)
      {
        mResources[++mNextUniqueId] = resource;
        return mNextUniqueId;
      }
    }

    internal MemoryResource Find(int uniqueId)
    {
      lock (mLock)
      {
        MemoryResource resource;
        mResources.TryGetValue(uniqueId, out resource);
        return resource;
      }
    }
  }
}
