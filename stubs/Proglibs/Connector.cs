// Replacement for the Ixvera.Proglibs.Ipc2 transport library, which can't be had: hosts a service
// on a TCP port or connects to one.
//
// The port of a service name is read from the environment variable IPC2_PORT_<name> (for example
// IPC2_PORT_PERSISTI), with DEFAULT_PORT when it is not set.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixvera.Proglibs.Ipc2
{
  public class Connector
  {
    private const int DEFAULT_PORT = 47310;

    /// <summary>
    /// Kept as given; this replacement checks no checksum, and the versions are compared by the
    /// connect call itself.
    /// </summary>
    private string mProtocolChksum;
    private TcpListener mListener;
    private List<ConnectionHandler> mServerConnections = new List<ConnectionHandler>();

    public void SetProtocolChksum(string chksum)
    {
      mProtocolChksum = chksum;
    }

    private static int GetPort(string name)
    {
      string setting = Environment.GetEnvironmentVariable("IPC2_PORT_" + name);
      return string.IsNullOrEmpty(setting) ? DEFAULT_PORT : int.Parse(setting);
    }

    //--{{{ Server
    /// <summary>
    /// Listens for connections, on this machine only unless allowRemote. On each connection the
    /// stub the factory makes for the instance gets id 0.
    /// </summary>
    public void RegisterServerImpl(string name, bool allowRemote, Type type, object instance, Func<int, ConnectionHandler, object, IStub> stubFactory, List<string> moduleNames)
    {
      TcpListener listener = new TcpListener(allowRemote ? IPAddress.Any : IPAddress.Loopback, GetPort(name));
      listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
      listener.Start();
      mListener = listener;

      Thread acceptor = new Thread(() => AcceptConnections(listener, type, instance, stubFactory, moduleNames));
      acceptor.IsBackground = true;
      acceptor.Name = "Ipc2 " + name + " acceptor";
      acceptor.Start();
    }

    private void AcceptConnections(TcpListener listener, Type type, object instance, Func<int, ConnectionHandler, object, IStub> stubFactory, List<string> moduleNames)
    {
      while (true)
      {
        TcpClient client;
        try
        {
          client = listener.AcceptTcpClient();
        }
        catch (Exception)
        {
          // The listener was stopped.
          return;
        }
        ConnectionHandler ch = new ConnectionHandler(client, true, moduleNames, RemoveServerConnection);
        ch.GetOrCreateStub(instance, type, (int id) => { return stubFactory(id, ch, instance); });
        lock (mServerConnections)
        {
          mServerConnections.Add(ch);
        }
        ch.Start();
      }
    }

    private void RemoveServerConnection(ConnectionHandler ch)
    {
      lock (mServerConnections)
      {
        mServerConnections.Remove(ch);
      }
    }

    /// <summary>
    /// Stops listening and closes every connection the server has.
    /// </summary>
    public void UnregisterServerImpl()
    {
      if (mListener != null)
      {
        mListener.Stop();
        mListener = null;
      }
      List<ConnectionHandler> connections;
      lock (mServerConnections)
      {
        connections = new List<ConnectionHandler>(mServerConnections);
      }
      foreach (ConnectionHandler ch in connections)
      {
        ch.Close();
      }
    }
    //--}}}

    //--{{{ Client
    /// <summary>
    /// Connects to the service; a null host is this machine.
    /// </summary>
    public ConnectionHandler ConnectImpl(string name, string host, List<string> moduleNames)
    {
      TcpClient client = new TcpClient();
      if (host == null)
      {
        client.Connect(IPAddress.Loopback, GetPort(name));
      }
      else
      {
        client.Connect(host, GetPort(name));
      }
      ConnectionHandler ch = new ConnectionHandler(client, false, moduleNames, null);
      ch.Start();
      return ch;
    }

    public void DisconnectImpl(ConnectionHandler ch)
    {
      ch.Close();
    }
    //--}}}
  }
}
