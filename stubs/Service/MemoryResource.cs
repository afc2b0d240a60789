// Stand-in for the resource-store service, which can't be had: one in-memory resource with its
// children, attributes and subscribers.
//
// The root has id 0 and path "/"; a child's path is its parent's path, "/" and its id ("/10/20"),
// and a resource without a parent (other than the root) has no path (""). An attribute path is a
// resource path, "/" and the attribute id ("/10/20/5"); on a resource, paths are relative to it.
// "Converted" values have environment variables expanded; "unconverted" ones are the stored text.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ixvera.IFace.Persisti.Service
{
  public class MemoryResource : IResource
  {
    private class Attribute
    {
      public string Value;
      public AttributeProperties Properties;
    }

    private MemoryPersist mStore;
    private int mId;
    private int mUniqueId;
    private ResourceProperties mProperties;
    private MemoryResource mParent;
    private List<MemoryResource> mChildren = new List<MemoryResource>();
    private SortedDictionary<int, Attribute> mAttributes = new SortedDictionary<int, Attribute>();
    private List<INotifyAttribute> mAttributeHandlers = new List<INotifyAttribute>();
    private Dictionary<ResourceNotifyType, List<INotifyResource>> mResourceHandlers = new Dictionary<ResourceNotifyType, List<INotifyResource>>();

    internal MemoryResource(MemoryPersist store, int id, ResourceProperties properties)
    {
      mStore = store;
      mId = id;
      mProperties = properties;
      mUniqueId = store.Register(this);
      foreach (ResourceNotifyType type in Enum.GetValues<ResourceNotifyType>())
      {
        mResourceHandlers[type] = new List<INotifyResource>();
      }
    }

    //--{{{ Paths
    private string Path()
    {
      if (mParent == null)
      {
        return this == mStore.Root ? "/" : "";
      }
      string parentPath = mParent.Path();
      return parentPath == "" ? "" : parentPath.TrimEnd('/') + "/" + mId;
    }

    private static List<string> Split(string path)
    {
      return new List<string>(path.Split('/', StringSplitOptions.RemoveEmptyEntries));
    }

    private MemoryResource FindResource(List<string> ids)
    {
      MemoryResource resource = this;
      foreach (string id in ids)
      {
        int childId;
        resource = int.TryParse(id, out childId) ? resource.FindChild(childId) : null;
        if (resource == null)
        {
          return null;
        }
      }
      return resource;
    }

    /// <summary>
    /// Finds the attribute a path names; false when the path matches nothing.
    /// </summary>
    private bool FindAttribute(string idPath, out MemoryResource owner, out int attributeId)
    {
      List<string> ids = Split(idPath);
      owner = null;
      attributeId = 0;
      if (ids.Count == 0 || !int.TryParse(ids[ids.Count - 1], out attributeId))
      {
        return false;
      }
      owner = FindResource(ids.GetRange(0, ids.Count - 1));
      return owner != null && owner.mAttributes.ContainsKey(attributeId);
    }

    private MemoryResource FindChild(int id)
    {
      return mChildren.Find(child => child.mId == id);
    }
    //--}}}

    //--{{{ Resource
    public int GetResourceId()
    {
      return mId;
    }

    public string GetResourcePath()
    {
      lock (mStore.mLock)
      {
        return Path();
      }
    }

    public int GetUniqueIdentifier()
    {
      return mUniqueId;
    }

    public int GetNofChildResources()
    {
      lock (mStore.mLock)
      {
        return mChildren.Count;
      }
    }

    public bool HasParentResource()
    {
      lock (mStore.mLock)
      {
        return mParent != null;
      }
    }

    public IResource GetParentResource(out bool success)
    {
      lock (mStore.mLock)
      {
        success = mParent != null;
        return mParent;
      }
    }
    //--}}}

    //--{{{ Building the tree
    /// <summary>
    /// Returns the existing child with this id and success false, unless this resource is a
    /// dynamic list, where a new child is always added.
    /// </summary>
    public IResource CreateChildResource(int id, ResourceProperties properties, out bool success)
    {
      MemoryResource child;
      string path;
      lock (mStore.mLock)
      {
        child = FindChild(id);
        if (child != null && !mProperties.DynamicList)
        {
          success = false;
          return child;
        }
        child = new MemoryResource(mStore, id, properties);
        path = Attach(child);
      }
      success = true;
      NotifyResource(ResourceNotifyType.Added, child, path);
      return child;
    }

    /// <summary>
    /// Attaches a resource that has no parent; like CreateChildResource, an id that is taken is
    /// refused unless this resource is a dynamic list.
    /// </summary>
    public bool AddChildResource(IResource newResource)
    {
      MemoryResource child = newResource as MemoryResource;
      string path;
      lock (mStore.mLock)
      {
        if (child == null || child.mParent != null || child == mStore.Root || (FindChild(child.mId) != null && !mProperties.DynamicList))
        {
          return false;
        }
        path = Attach(child);
      }
      NotifyResource(ResourceNotifyType.Added, child, path);
      return true;
    }

    public bool ReplaceChildResource(IResource orgResource, IResource newResource)
    {
      MemoryResource original = orgResource as MemoryResource;
      MemoryResource replacement = newResource as MemoryResource;
      string path;
      lock (mStore.mLock)
      {
        int index = mChildren.IndexOf(original);
        if (index < 0 || replacement == null || replacement.mParent != null || replacement == mStore.Root)
        {
          return false;
        }
        original.mParent = null;
        replacement.mParent = this;
        mChildren[index] = replacement;
        path = replacement.Path();
      }
      NotifyResource(ResourceNotifyType.Replaced, replacement, path);
      return true;
    }

    public bool RemoveChildResource(IResource resourceToDelete)
    {
      MemoryResource child = resourceToDelete as MemoryResource;
      string path;
      lock (mStore.mLock)
      {
        if (!mChildren.Contains(child))
        {
          return false;
        }
        path = Detach(child);
      }
      NotifyResource(ResourceNotifyType.Removed, child, path);
      return true;
    }

    /// <summary>
    /// Removes the first child whose attribute has this converted value.
    /// </summary>
    public bool RemoveChildResourceByAttributeValue(int id, string value)
    {
      MemoryResource child;
      string path;
      lock (mStore.mLock)
      {
        child = FindChildByValue(id, value, true);
        if (child == null)
        {
          return false;
        }
        path = Detach(child);
      }
      NotifyResource(ResourceNotifyType.Removed, child, path);
      return true;
    }

    public void RemoveAllChildResources()
    {
      List<MemoryResource> children;
      List<string> paths = new List<string>();
      lock (mStore.mLock)
      {
        children = new List<MemoryResource>(mChildren);
        foreach (MemoryResource child in children)
        {
          paths.Add(Detach(child));
        }
      }
      for (int i = 0; i < children.Count; i++)
      {
        NotifyResource(ResourceNotifyType.Removed, children[i], paths[i]);
      }
    }

    /// <summary>
    /// Returns the path the child gets.
    /// </summary>
    private string Attach(MemoryResource child)
    {
      child.mParent = this;
      mChildren.Add(child);
      return child.Path();
    }

    /// <summary>
    /// Returns the path the child had.
    /// </summary>
    private string Detach(MemoryResource child)
    {
      string path = child.Path();
      mChildren.Remove(child);
      child.mParent = null;
      return path;
    }
    //--}}}

    //--{{{ Walking the tree
    public bool HasChildResource(int id)
    {
      lock (mStore.mLock)
      {
        return FindChild(id) != null;
      }
    }

    public IResource GetChildResource(int id)
    {
      lock (mStore.mLock)
      {
        return FindChild(id);
      }
    }

    public IResource GetChildResourceByPath(string path, out bool success)
    {
      lock (mStore.mLock)
      {
        MemoryResource resource = FindResource(Split(path));
        success = resource != null;
        return resource;
      }
    }

    public IResource GetChildResourceByAttributeValue(int id, string value, out bool success)
    {
      lock (mStore.mLock)
      {
        MemoryResource child = FindChildByValue(id, value, true);
        success = child != null;
        return child;
      }
    }

    public IResource GetChildResourceByUnconvertedAttributeValue(int id, string value, out bool success)
    {
      lock (mStore.mLock)
      {
        MemoryResource child = FindChildByValue(id, value, false);
        success = child != null;
        return child;
      }
    }

    private MemoryResource FindChildByValue(int id, string value, bool convert)
    {
      return mChildren.Find(child => child.mAttributes.ContainsKey(id) && child.Value(id, convert) == value);
    }

    public IResource GetFirstChildResource(out bool success)
    {
      lock (mStore.mLock)
      {
        success = mChildren.Count > 0;
        return success ? mChildren[0] : null;
      }
    }

    /// <summary>
    /// The child after current; null and false past the last child or when current is no child.
    /// </summary>
    public IResource GetNextChildResource(IResource current, out bool success)
    {
      lock (mStore.mLock)
      {
        int index = mChildren.IndexOf(current as MemoryResource);
        success = index >= 0 && index + 1 < mChildren.Count;
        return success ? mChildren[index + 1] : null;
      }
    }

    public List<IResource> GetAllChildResources()
    {
      lock (mStore.mLock)
      {
        return new List<IResource>(mChildren);
      }
    }
    //--}}}

    //--{{{ Attributes
    public bool CreateAttribute(AttributeItem attrItem)
    {
      lock (mStore.mLock)
      {
        if (mAttributes.ContainsKey(attrItem.Id))
        {
          return false;
        }
        Attribute attribute = new Attribute();
        attribute.Value = attrItem.Value;
        attribute.Properties = attrItem.Properties == null ? null : new AttributeProperties(attrItem.Properties);
        mAttributes[attrItem.Id] = attribute;
        return true;
      }
    }

    public bool DeleteAttribute(int id)
    {
      lock (mStore.mLock)
      {
        return mAttributes.Remove(id);
      }
    }

    public bool HasAttribute(int id)
    {
      lock (mStore.mLock)
      {
        return mAttributes.ContainsKey(id);
      }
    }

    /// <summary>
    /// The value of an attribute that exists; the caller holds the lock.
    /// </summary>
    private string Value(int id, bool convert)
    {
      string value = mAttributes[id].Value;
      return convert ? Environment.ExpandEnvironmentVariables(value) : value;
    }

    private string GetValue(int id, bool convert, out bool success)
    {
      lock (mStore.mLock)
      {
        success = mAttributes.ContainsKey(id);
        return success ? Value(id, convert) : "";
      }
    }

    /// <summary>
    /// False for an attribute that does not exist or is read-only. A new value is sent to the
    /// attribute subscribers.
    /// </summary>
    private bool SetValue(int id, string value)
    {
      bool changed;
      lock (mStore.mLock)
      {
        Attribute attribute;
        if (!mAttributes.TryGetValue(id, out attribute) || (attribute.Properties != null && attribute.Properties.Access == AccessType.ReadOnly))
        {
          return false;
        }
        changed = attribute.Value != value;
        attribute.Value = value;
      }
      if (changed)
      {
        NotifyAttribute(id, false);
      }
      return true;
    }

    internal string GetValueByPath(string idPath, bool convert, out bool success)
    {
      MemoryResource owner;
      int attributeId;
      lock (mStore.mLock)
      {
        success = FindAttribute(idPath, out owner, out attributeId);
        return success ? owner.Value(attributeId, convert) : "";
      }
    }

    internal bool SetValueByPath(string idPath, string value)
    {
      MemoryResource owner;
      int attributeId;
      lock (mStore.mLock)
      {
        if (!FindAttribute(idPath, out owner, out attributeId))
        {
          return false;
        }
      }
      return owner.SetValue(attributeId, value);
    }

    public string GetStringAttributeByPath(string idPath, out bool success)
    {
      return GetValueByPath(idPath, true, out success);
    }

    public string GetStringAttribute(int id)
    {
      bool success;
      return GetValue(id, true, out success);
    }

    public string GetStringAttributeSecret(int id)
    {
      bool success;
      return GetValue(id, true, out success);
    }

    public string GetStringAttributeUnconverted(int id, out bool success)
    {
      return GetValue(id, false, out success);
    }

    private static int? ParseInt(string value)
    {
      int number;
      return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : null;
    }

    public int GetIntAttribute(int id)
    {
      bool success;
      return ParseInt(GetValue(id, true, out success)) ?? 0;
    }

    public bool GetBooleanAttribute(int id)
    {
      bool success;
      bool value;
      return bool.TryParse(GetValue(id, true, out success), out value) && value;
    }

    public bool SetStringAttribute(int id, string value)
    {
      return SetValue(id, value);
    }

    public bool SetStringAttributeSecret(int id, string value)
    {
      return SetValue(id, value);
    }

    public bool SetStringAttributeUnconverted(int id, string value)
    {
      return SetValue(id, value);
    }

    public bool SetIntAttribute(int id, int value)
    {
      return SetValue(id, value.ToString(CultureInfo.InvariantCulture));
    }

    public bool SetBooleanAttribute(int id, bool value)
    {
      return SetValue(id, value.ToString());
    }

    public bool DeprecatedSetIntAttribute(int id, int value)
    {
      return SetIntAttribute(id, value);
    }

    private AttributeItem Item(int id, bool convert)
    {
      AttributeItem item = new AttributeItem();
      item.Id = id;
      item.Value = Value(id, convert);
      AttributeProperties properties = mAttributes[id].Properties;
      item.Properties = properties == null ? null : new AttributeProperties(properties);
      item.ParentId = mId;
      return item;
    }

    /// <summary>
    /// False when an id matches nothing; the items hold the attributes that were found.
    /// </summary>
    public bool GetMultipleAttribute(List<int> ids, out List<AttributeItem> attrValues)
    {
      attrValues = new List<AttributeItem>();
      bool success = true;
      lock (mStore.mLock)
      {
        foreach (int id in ids)
        {
          if (mAttributes.ContainsKey(id))
          {
            attrValues.Add(Item(id, true));
          }
          else
          {
            success = false;
          }
        }
      }
      return success;
    }

    public List<AttributeItem> GetAllAttributes(bool convert)
    {
      List<AttributeItem> items = new List<AttributeItem>();
      lock (mStore.mLock)
      {
        foreach (int id in mAttributes.Keys)
        {
          items.Add(Item(id, convert));
        }
      }
      return items;
    }

    public bool GetMultipleAttributeByPath(List<string> paths, out List<AttributeItem> attrValues)
    {
      attrValues = new List<AttributeItem>();
      bool success = true;
      lock (mStore.mLock)
      {
        foreach (string path in paths)
        {
          MemoryResource owner;
          int attributeId;
          if (FindAttribute(path, out owner, out attributeId))
          {
            attrValues.Add(owner.Item(attributeId, true));
          }
          else
          {
            success = false;
          }
        }
      }
      return success;
    }

    /// <summary>
    /// Sets every item it can; false when one of them can't be set.
    /// </summary>
    public bool SetMultipleAttribute(List<AttributeItem> items)
    {
      bool success = true;
      foreach (AttributeItem item in items)
      {
        success &= SetValue(item.Id, item.Value);
      }
      return success;
    }

    public bool SetMultipleAttributeByPath(List<AttributeItemByPath> items)
    {
      bool success = true;
      foreach (AttributeItemByPath item in items)
      {
        success &= SetValueByPath(item.Path, item.Value);
      }
      return success;
    }
    //--}}}

    //--{{{ Notifications
    public void TriggerResourceUpdatedNotification()
    {
      NotifyResource(ResourceNotifyType.Updated, this, GetResourcePath());
    }

    public void DeprecatedForceAttributeChangedForEngineInformationOnly(int id)
    {
      NotifyAttribute(id, true);
    }

    public void SubscribeAttributeChanged(INotifyAttribute notifyHandler)
    {
      lock (mStore.mLock)
      {
        mAttributeHandlers.Add(notifyHandler);
      }
    }

    public void UnsubscribeAttributeChanged(INotifyAttribute notifyHandler)
    {
      lock (mStore.mLock)
      {
        mAttributeHandlers.Remove(notifyHandler);
      }
    }

    public void SubscribeResourceAdded(INotifyResource notifyHandler)
    {
      Subscribe(ResourceNotifyType.Added, notifyHandler);
    }

    public void UnsubscribeResourceAdded(INotifyResource notifyHandler)
    {
      Unsubscribe(ResourceNotifyType.Added, notifyHandler);
    }

    public void SubscribeResourceRemoved(INotifyResource notifyHandler)
    {
      Subscribe(ResourceNotifyType.Removed, notifyHandler);
    }

    public void UnsubscribeResourceRemoved(INotifyResource notifyHandler)
    {
      Unsubscribe(ResourceNotifyType.Removed, notifyHandler);
    }

    public void SubscribeResourceReplaced(INotifyResource notifyHandler)
    {
      Subscribe(ResourceNotifyType.Replaced, notifyHandler);
    }

    public void UnsubscribeResourceReplaced(INotifyResource notifyHandler)
    {
      Unsubscribe(ResourceNotifyType.Replaced, notifyHandler);
    }

    public void SubscribeResourceUpdated(INotifyResource notifyHandler)
    {
      Subscribe(ResourceNotifyType.Updated, notifyHandler);
    }

    public void UnsubscribeResourceUpdated(INotifyResource notifyHandler)
    {
      Unsubscribe(ResourceNotifyType.Updated, notifyHandler);
    }

    private void Subscribe(ResourceNotifyType type, INotifyResource notifyHandler)
    {
      lock (mStore.mLock)
      {
        mResourceHandlers[type].Add(notifyHandler);
      }
    }

    private void Unsubscribe(ResourceNotifyType type, INotifyResource notifyHandler)
    {
      lock (mStore.mLock)
      {
        mResourceHandlers[type].Remove(notifyHandler);
      }
    }

    /// <summary>
    /// Tells this resource's subscribers of the type about the resource concerned. Called without
    /// the lock held.
    /// </summary>
    private void NotifyResource(ResourceNotifyType type, MemoryResource concerned, string path)
    {
      INotifyResource[] handlers;
      lock (mStore.mLock)
      {
        handlers = mResourceHandlers[type].ToArray();
      }
      NotifyResourceData data = new NotifyResourceData();
      data.NotifyType = type;
      data.Id = concerned.mId;
      data.UniqueId = concerned.mUniqueId;
      data.ResourcePath = path;
      data.ResourceItem = concerned;
      foreach (INotifyResource handler in handlers)
      {
        handler.ResourceChanged(data);
      }
    }

    /// <summary>
    /// Tells the attribute subscribers of the attribute's value, if the attribute exists. Called
    /// without the lock held.
    /// </summary>
    private void NotifyAttribute(int id, bool deprecatedUpdateUsage)
    {
      INotifyAttribute[] handlers;
      NotifyAttributeData data = new NotifyAttributeData();
      lock (mStore.mLock)
      {
        if (!mAttributes.ContainsKey(id))
        {
          return;
        }
        handlers = mAttributeHandlers.ToArray();
        data.StrValue = Value(id, true);
        data.ResourcePath = Path();
      }
      data.IntValue = ParseInt(data.StrValue);
      data.Id = id;
      data.UniqueId = mUniqueId;
      data.DeprecatedUpdateUsage = deprecatedUpdateUsage;
      data.ParentResource = this;
      foreach (INotifyAttribute handler in handlers)
      {
        handler.AttributeChanged(data);
      }
    }
    //--}}}

    //--{{{ Backup
    /// <summary>
    /// The caller holds the lock.
    /// </summary>
    internal void AddBackupLines(List<string> lines)
    {
      if (mProperties.Temporary || mProperties.Backup == BackupType.None)
      {
        return;
      }
      string path = Path();
      lines.Add(path);
      foreach (KeyValuePair<int, Attribute> attribute in mAttributes)
      {
        AttributeProperties properties = attribute.Value.Properties;
        if (properties == null || !(properties.Temporary || properties.Backup == BackupType.None))
        {
          lines.Add(path.TrimEnd('/') + "/" + attribute.Key + "=" + attribute.Value.Value);
        }
      }
      foreach (MemoryResource child in mChildren)
      {
        child.AddBackupLines(lines);
      }
    }
    //--}}}
  }
}
