/*
 * Tests the PersistConnector lifecycle. A registered MemoryPersist is reached with or without a
 * host name until UnregisterServer, after which Connect throws SocketException. Registered client
 * names appear in the service's Clients list in registration order. Calls through a disposed
 * connection, or through a proxy taken before disposal, throw InvalidOperationException.
 */
using System;
using System.Net.Sockets;
using Ixvera.IFace.Persisti;
using Ixvera.IFace.Persisti.Service;
using Xunit;

namespace Persisti.Tests
{
  public class ConnectorTests
  {
    [Fact]
    public void RegisteredServerIsReachedUntilItIsUnregistered()
    {
      PersistConnector.RegisterServer(new MemoryPersist());
      try
      {
        IPersist first = PersistConnector.Connect();
        IPersist second = PersistConnector.Connect("localhost");
        Assert.Equal("/", first.RegisterClient("a").GetRoot().GetResourcePath());
        Assert.Equal("/", second.RegisterClient("b").GetRoot().GetResourcePath());
        PersistConnector.Disconnect(first);
        PersistConnector.Disconnect(second);
      }
      finally
      {
        // Unregistering in finally frees the shared port even when an assertion above fails, so
        // later tests can host again.
        PersistConnector.UnregisterServer();
      }
      Assert.Throws<SocketException>(() => PersistConnector.Connect());
    }

    [Fact]
    public void ClientSessionIsRegisteredAndUnregistered()
    {
      using (Connection connection = new Connection())
      {
        Assert.Equal(new[] { "test" }, connection.Service.Clients);
        IServerSession other = connection.Persist.RegisterClient("other");
        Assert.Equal(new[] { "test", "other" }, connection.Service.Clients);

        other.UnregisterClient();
        Assert.Equal(new[] { "test" }, connection.Service.Clients);
      }
    }

    [Fact]
    public void CallAfterDisconnectFails()
    {
      Connection connection = new Connection();
      IResource root = connection.Session.GetRoot();
      connection.Dispose();

      Assert.Throws<InvalidOperationException>(() => connection.Persist.RegisterClient("late"));
      // A root proxy obtained before Dispose fails too, not just new calls on Persist.
      Assert.Throws<InvalidOperationException>(() => root.GetResourceId());
    }
  }
}
