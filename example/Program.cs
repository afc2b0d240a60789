// Hosts the in-memory stand-in service, reaches it over a connection and runs a few calls of each
// kind. Usage: dotnet run --project example -- <backup file>
using System;
using System.Collections.Generic;
using Ixvera.IFace.Persisti;
using Ixvera.IFace.Persisti.Service;

namespace Example
{
  /// <summary>
  /// Printer serves as both callbacks: resource notifications and the end of the backup each print
  /// a line to the console.
  /// </summary>
  class Printer : INotifyResource, IServerOperationMonitor
  {
    public void ResourceChanged(NotifyResourceData data)
    {
      Console.WriteLine("notification: " + data.NotifyType + " " + data.ResourcePath + " (unique id " + data.UniqueId + ")");
    }

    public void BackupCreated(bool success)
    {
      Console.WriteLine("backup created: " + success);
    }
  }

  class Program
  {
    static int Main(string[] args)
    {
      // A wrong number of arguments writes the usage text to the error stream and exits with code
      // 2, before anything is registered or connected.
      if (args.Length != 1)
      {
        Console.Error.WriteLine("usage: Example <backup file>");
        return 2;
      }
      // The server is registered before Connect is called, so the connection has a service to
      // reach.
      PersistConnector.RegisterServer(new MemoryPersist());
      IPersist persist = PersistConnector.Connect();
      IServerSession session = persist.RegisterClient("example");
      Printer printer = new Printer();

      IResource root = session.GetRoot();
      root.SubscribeResourceAdded(printer);
      bool success;
      // The same success flag is reused for each call and overwritten every time. Ids 10 and then
      // 20 make the machine's path "/10/20".
      IResource machines = root.CreateChildResource(10, new ResourceProperties(), out success);
      IResource machine = machines.CreateChildResource(20, new ResourceProperties(), out success);
      Console.WriteLine("created " + machine.GetResourcePath() + ": " + success);
      Console.WriteLine("children of /: " + root.GetNofChildResources());

      machine.CreateAttribute(new AttributeItem { Id = 1, Value = "lathe" });
      machine.CreateAttribute(new AttributeItem { Id = 2, Value = "0" });
      machine.SetIntAttribute(2, 1200);
      // "/10/20/1" names attribute 1 on the machine created above, which is set here through the
      // session rather than through the resource.
      session.SetStringAttributeByPath("/10/20/1", "mill");
      Console.WriteLine("/10/20/1 = " + session.GetStringAttributeByPath("/10/20/1", out success));
      Console.WriteLine("attribute 2 = " + machine.GetIntAttribute(2));
      List<AttributeItem> items;
      machine.GetMultipleAttribute(new List<int> { 1, 2 }, out items);
      foreach (AttributeItem item in items)
      {
        Console.WriteLine(item);
      }

      // The printer is passed as the operation monitor, so it reports the backup result through
      // BackupCreated.
      session.CreateBackupFile(args[0], printer);

      // Teardown runs in the reverse order of setup: unsubscribe, end the session, disconnect,
      // then unregister the server.
      root.UnsubscribeResourceAdded(printer);
      session.UnregisterClient();
      PersistConnector.Disconnect(persist);
      PersistConnector.UnregisterServer();
      return 0;
    }
  }
}
