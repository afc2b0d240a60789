// Stand-in for the resource-store service, which can't be had: one client's session on the shared
// in-memory tree. Paths start at the root.
using System;
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Persisti.Service
{
  public class MemorySession : IServerSession
  {
    private MemoryPersist mStore;
    private string mName;

    internal MemorySession(MemoryPersist store, string name)
    {
      mStore = store;
      mName = name;
    }

    public void UnregisterClient()
    {
      lock (mStore.mLock)
      {
        mStore.Clients.Remove(mName);
      }
    }

    public IResource GetRoot()
    {
      return mStore.Root;
    }

    public IResource GetResourceByPath(string resourcePath, out bool success)
    {
      return mStore.Root.GetChildResourceByPath(resourcePath, out success);
    }

    public IResource GetResourceByUniqueIdentifier(int uniqueId, out bool success)
    {
      MemoryResource resource = mStore.Find(uniqueId);
      success = resource != null;
      return resource;
    }

    public string GetStringAttributeByPath(string idPath, out bool success)
    {
      return mStore.Root.GetValueByPath(idPath, true, out success);
    }

    public bool SetStringAttributeByPath(string idPath, string attrValue)
    {
      return mStore.Root.SetValueByPath(idPath, attrValue);
    }

    public string GetStringAttributeByPathUnconverted(string idPath, out bool success)
    {
      return mStore.Root.GetValueByPath(idPath, false, out success);
    }

    public bool SetStringAttributeByPathUnconverted(string idPath, string attrValue)
    {
      return mStore.Root.SetValueByPath(idPath, attrValue);
    }

    /// <summary>
    /// Writes one line for each resource (its path) and attribute (path=stored value) that is not
    /// temporary and whose backup is not None; a left-out resource leaves out what it holds.
    /// </summary>
    public void CreateBackupFile(string filename, IServerOperationMonitor resultMonitor)
    {
      List<string> lines = new List<string>();
      lock (mStore.mLock)
      {
        mStore.Root.AddBackupLines(lines);
      }
      bool success = true;
      try
      {
        File.WriteAllLines(filename, lines);
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
      {
        success = false;
      }
      if (resultMonitor != null)
      {
        resultMonitor.BackupCreated(success);
      }
    }

    public IResource CreateResource(int id, ResourceProperties properties, out bool success)
    {
      success = true;
      return new MemoryResource(mStore, id, properties);
    }
  }
}
