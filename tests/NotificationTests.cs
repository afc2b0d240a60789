/*
 * Tests call-backs from the service to the client on resource 10, created under the root for every
 * test. One Recorder implements the resource, attribute and backup-monitor interfaces and logs
 * each call in arrival order, so tests compare the sequence received. Assertions run right after
 * the triggering calls, so each call-back is expected to have arrived before that call returns.
 * Backups go to a temporary file with a unique name, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixvera.IFace.Persisti;
using Xunit;

namespace Persisti.Tests
{
  /// <summary>
  /// Call-backs from the service to the client: notifications and backup.
  /// </summary>
  public class NotificationTests : IDisposable
  {
    private class Recorder : INotifyResource, INotifyAttribute, IServerOperationMonitor
    {
      public List<NotifyResourceData> Resources = new List<NotifyResourceData>();
      public List<NotifyAttributeData> Attributes = new List<NotifyAttributeData>();
      public List<bool> Backups = new List<bool>();
      /// <summary>
      /// Does nothing by default. The test at 632 replaces it to call the service from inside the
      /// handler.
      /// </summary>
      public Action<NotifyResourceData> OnResource = data => { };

      public void ResourceChanged(NotifyResourceData data)
      {
        Resources.Add(data);
        OnResource(data);
      }

      public void AttributeChanged(NotifyAttributeData data)
      {
        Attributes.Add(data);
      }

      public void BackupCreated(bool success)
      {
        Backups.Add(success);
      }
    }

    private Connection mConnection = new Connection();
    private Recorder mRecorder = new Recorder();
    private IResource mMachines;
    /// <summary>
    /// A Guid in the name keeps runs from sharing a file. File.Delete in Dispose does not throw
    /// when the file was never written.
    /// </summary>
    private string mBackup = Path.Combine(Path.GetTempPath(), "persisti-test-" + Guid.NewGuid() + ".txt");

    public NotificationTests()
    {
      bool success;
      mMachines = mConnection.Session.GetRoot().CreateChildResource(10, new ResourceProperties(), out success);
    }

    public void Dispose()
    {
      mConnection.Dispose();
      File.Delete(mBackup);
    }

    /// <summary>
    /// Ignores the success flag. Null properties fall back to a fresh ResourceProperties.
    /// </summary>
    private IResource Create(IResource parent, int id, ResourceProperties properties = null)
    {
      bool success;
      return parent.CreateChildResource(id, properties ?? new ResourceProperties(), out success);
    }

    [Fact]
    public void ResourceChangesReachTheSubscriber()
    {
      mMachines.SubscribeResourceAdded(mRecorder);
      mMachines.SubscribeResourceRemoved(mRecorder);
      mMachines.SubscribeResourceReplaced(mRecorder);
      mMachines.SubscribeResourceUpdated(mRecorder);
      bool success;

      IResource lathe = Create(mMachines, 20);
      // Mill is made through the session with no parent, then placed in the tree by
      // ReplaceChildResource.
      IResource mill = mConnection.Session.CreateResource(30, new ResourceProperties(), out success);
      // Mill takes lathe's place, so the Replaced notice carries id 30 and path /10/30.
      mMachines.ReplaceChildResource(lathe, mill);
      mMachines.RemoveChildResource(mill);
      mMachines.TriggerResourceUpdatedNotification();

      // One notice for each call, in call order: add, replace, remove, then the explicit update
      // trigger.
      Assert.Equal(new[] { ResourceNotifyType.Added, ResourceNotifyType.Replaced, ResourceNotifyType.Removed, ResourceNotifyType.Updated }, mRecorder.Resources.ConvertAll(data => data.NotifyType));
      Assert.Equal(new[] { 20, 30, 30, 10 }, mRecorder.Resources.ConvertAll(data => data.Id));
      Assert.Equal(new[] { "/10/20", "/10/30", "/10/30", "/10" }, mRecorder.Resources.ConvertAll(data => data.ResourcePath));
      // ResourceItem is the same proxy object the client holds, not an equal copy.
      Assert.Same(lathe, mRecorder.Resources[0].ResourceItem);
      Assert.Same(mill, mRecorder.Resources[2].ResourceItem);
      // The Updated notice describes the subscribed resource itself: id 10, path /10.
      Assert.Equal(mMachines.GetUniqueIdentifier(), mRecorder.Resources[3].UniqueId);
    }

    [Fact]
    public void UnsubscribedHandlersGetNoMoreNotifications()
    {
      mMachines.SubscribeResourceAdded(mRecorder);
      mMachines.SubscribeResourceUpdated(mRecorder);
      mMachines.SubscribeAttributeChanged(mRecorder);
      // This create, made while subscribed, does not show up in Attributes (573), so creating an
      // attribute sends no change notice.
      mMachines.CreateAttribute(new AttributeItem { Id = 1, Value = "a" });
      Create(mMachines, 20);

      mMachines.UnsubscribeResourceAdded(mRecorder);
      mMachines.UnsubscribeResourceUpdated(mRecorder);
      mMachines.UnsubscribeAttributeChanged(mRecorder);
      // After unsubscribing, this add, the update trigger and the set produce nothing. Only the
      // add of 20 is recorded.
      Create(mMachines, 30);
      mMachines.TriggerResourceUpdatedNotification();
      mMachines.SetStringAttribute(1, "b");

      Assert.Single(mRecorder.Resources);
      Assert.Empty(mRecorder.Attributes);
    }

    [Fact]
    public void AttributeChangesReachTheSubscriber()
    {
      mMachines.CreateAttribute(new AttributeItem { Id = 1, Value = "" });
      mMachines.CreateAttribute(new AttributeItem { Id = 2, Value = "" });
      mMachines.SubscribeAttributeChanged(mRecorder);

      mMachines.SetStringAttribute(1, "lathe");
      mMachines.SetIntAttribute(2, 42);
      // Sends a notice for attribute 1 without changing it. It repeats the current value and sets
      // DeprecatedUpdateUsage.
      mMachines.DeprecatedForceAttributeChangedForEngineInformationOnly(1);

      Assert.Equal(new[] { 1, 2, 1 }, mRecorder.Attributes.ConvertAll(data => data.Id));
      Assert.Equal(new[] { "lathe", "42", "lathe" }, mRecorder.Attributes.ConvertAll(data => data.StrValue));
      // IntValue is filled only for the integer setter. String sets and the forced notice leave it
      // null.
      Assert.Equal(new int?[] { null, 42, null }, mRecorder.Attributes.ConvertAll(data => data.IntValue));
      Assert.Equal(new[] { false, false, true }, mRecorder.Attributes.ConvertAll(data => data.DeprecatedUpdateUsage));
      Assert.All(mRecorder.Attributes, data => Assert.Equal("/10", data.ResourcePath));
      Assert.All(mRecorder.Attributes, data => Assert.Equal(mMachines.GetUniqueIdentifier(), data.UniqueId));
      // ParentResource is the same proxy the test subscribed on.
      Assert.All(mRecorder.Attributes, data => Assert.Same(mMachines, data.ParentResource));
    }

    [Fact]
    public void BackupWritesTheTreeAndReportsSuccess()
    {
      IResource lathe = Create(mMachines, 20);
      // The backup stores raw text, so %HOME% is written unexpanded (606).
      lathe.CreateAttribute(new AttributeItem { Id = 1, Value = "%HOME%" });
      lathe.CreateAttribute(new AttributeItem { Id = 2, Value = "12" });

      mConnection.Session.CreateBackupFile(mBackup, mRecorder);

      Assert.Equal(new[] { true }, mRecorder.Backups);
      // The root comes first, then each resource by path, with attributes as path=value after
      // their resource.
      Assert.Equal(new[] { "/", "/10", "/10/20", "/10/20/1=%HOME%", "/10/20/2=12" }, File.ReadAllLines(mBackup));
    }

    [Fact]
    public void BackupLeavesOutTemporaryAndUnbackedItems()
    {
      IResource lathe = Create(mMachines, 20);
      Create(mMachines, 30, new ResourceProperties { Temporary = true });
      // Resource 40 has Backup None, so neither it nor child 1 under it appears in the file.
      Create(Create(mMachines, 40, new ResourceProperties { Backup = BackupType.None }), 1);
      lathe.CreateAttribute(new AttributeItem { Id = 1, Value = "kept" });
      lathe.CreateAttribute(new AttributeItem { Id = 2, Value = "temporary", Properties = new AttributeProperties { Temporary = true } });
      lathe.CreateAttribute(new AttributeItem { Id = 3, Value = "unbacked", Properties = new AttributeProperties { Backup = BackupType.None } });

      mConnection.Session.CreateBackupFile(mBackup, mRecorder);

      // Temporary resource 30 and attributes 2 and 3 are left out, leaving only attribute 1.
      Assert.Equal(new[] { "/", "/10", "/10/20", "/10/20/1=kept" }, File.ReadAllLines(mBackup));
    }

    [Fact]
    public void UnwritableBackupReportsFailure()
    {
      // The target lies under a path whose directory was never created. The write fails and the
      // monitor gets false instead of an exception.
      mConnection.Session.CreateBackupFile(Path.Combine(mBackup, "missing", "backup.txt"), mRecorder);

      Assert.Equal(new[] { false }, mRecorder.Backups);
    }

    [Fact]
    public void HandlerMayCallBackIntoTheService()
    {
      List<string> seen = new List<string>();
      // Queries the service from inside the handler. The counts 1 and 2 show the new child is
      // already counted when its notice arrives.
      mRecorder.OnResource = data => seen.Add(data.ResourceItem.GetResourcePath() + " of " + mMachines.GetNofChildResources());
      mMachines.SubscribeResourceAdded(mRecorder);

      Create(mMachines, 20);
      Create(mMachines, 30);

      Assert.Equal(new[] { "/10/20 of 1", "/10/30 of 2" }, seen);
    }
  }
}
