using System;
using Ixvera.IFace.Persisti;
using Ixvera.IFace.Persisti.Service;
using Xunit;

// Every test hosts the service on the same port, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Persisti.Tests
{
  /// <summary>
  /// Hosts an in-memory service and reaches it through PersistConnector, as a client program does.
  /// </summary>
  public class Connection : IDisposable
  {
    public MemoryPersist Service = new MemoryPersist();
    public IPersist Persist;
    public IServerSession Session;

    public Connection()
    {
      PersistConnector.RegisterServer(Service);
      Persist = PersistConnector.Connect();
      Session = Persist.RegisterClient("test");
    }

    public void Dispose()
    {
      PersistConnector.Disconnect(Persist);
      PersistConnector.UnregisterServer();
    }
  }
}
