/*
 * Tests that a client proxy's lifetime controls the remote stub it stands for. Releasing the proxy
 * explicitly, or letting the garbage collector finalize it, frees the stub, so the next lookup
 * gets a new stub id. Calls through a released proxy throw. Each test gets its own Connection,
 * created with the test instance and disposed by xUnit after the test.
 */
using System;
using System.Runtime.CompilerServices;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Xunit;

namespace Persisti.Tests
{
  /// <summary>
  /// Proxies send the references they stand for, and the stub is dropped at zero.
  /// </summary>
  public class ReferenceTests : IDisposable
  {
    /// <summary>
    /// No-op monitor passed to CreateBackupFile so the test can watch, through a weak reference,
    /// when it becomes collectable.
    /// </summary>
    private class Monitor : IServerOperationMonitor
    {
      public void BackupCreated(bool success)
      {
      }
    }

    private Connection mConnection = new Connection();

    public void Dispose()
    {
      mConnection.Dispose();
    }

    private static int StubIdOf(IResource resource)
    {
      return ((ResourceProxy)resource).StubId;
    }

    private static void CollectGarbage()
    {
      // Repeated passes let objects freed by one round of finalizers be collected in the next
      // round.
      for (int i = 0; i < 3; i++)
      {
        GC.Collect();
        GC.WaitForPendingFinalizers();
      }
    }

    [Fact]
    public void ReleasingAllReferencesDropsTheStub()
    {
      IResource root = mConnection.Session.GetRoot();
      Assert.Same(root, mConnection.Session.GetRoot());

      ((IProxy)root).ReleaseReferences();
      IResource fresh = mConnection.Session.GetRoot();

      Assert.NotSame(root, fresh);
      Assert.NotEqual(StubIdOf(root), StubIdOf(fresh));
      Assert.Equal("/", fresh.GetResourcePath());
    }

    /// <summary>
    /// NoInlining keeps the root proxy local to this frame, so no reference to it outlives the call
    /// and the collector can finalize it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int StubIdOfDroppedRoot()
    {
      return StubIdOf(mConnection.Session.GetRoot());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private WeakReference MonitorOfFinishedBackup()
    {
      Monitor monitor = new Monitor();
      mConnection.Session.CreateBackupFile(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString(), "unwritten.txt"), monitor);
      return new WeakReference(monitor);
    }

    [Fact]
    public void CollectedProxiesReleaseTheirStubs()
    {
      int dropped = StubIdOfDroppedRoot();
      WeakReference monitor = MonitorOfFinishedBackup();

      CollectGarbage();

      Assert.NotEqual(dropped, StubIdOf(mConnection.Session.GetRoot()));
      // The client's stub held the monitor until the service's proxy for it was collected.
      Assert.False(monitor.IsAlive);
    }

    [Fact]
    public void CallThroughAReleasedProxyFails()
    {
      IServerSession session = mConnection.Persist.RegisterClient("released");
      ((IProxy)session).ReleaseReferences();

      Assert.Throws<InvalidOperationException>(() => session.GetRoot());
    }
  }
}
