/*
 * Describes one resource change notification: the kind of change, two ids, the resource path and
 * the resource object itself. The copy constructor shares the same IResource object, and Equals,
 * == and GetHashCode compare or hash all five fields. NotifyResourceDataMarshaller sends the
 * fields in this order and requires ResourceItem to be present.
 */
using System;
using System.Linq;
using System.Text;

namespace Ixvera.IFace.Persisti
{
public class NotifyResourceData {
  public ResourceNotifyType NotifyType { get; set; }

  public int Id { get; set; }

  public int UniqueId { get; set; }

  public string ResourcePath { get; set; } = "";

  /// <summary>
  /// This reference is not optional on the wire; encoding asserts that it is non-null.
  /// </summary>
  public IResource ResourceItem { get; set; }

  // Default Constructor.
  public NotifyResourceData() {
  }

  // Copy Constructor.
  public NotifyResourceData(NotifyResourceData orig) {
    NotifyType = orig.NotifyType;
    Id = orig.Id;
    UniqueId = orig.UniqueId;
    ResourcePath = orig.ResourcePath;
    // Only the reference is copied, so the original and the copy point to the same IResource
    // object.
    ResourceItem = orig.ResourceItem;
  }

  /// <summary>
  /// XORs the field hashes; Id and UniqueId hash to their own values, so Id 4 with UniqueId 4
  /// cancel and swapping them leaves the code unchanged.
  /// </summary>
  public override int GetHashCode() {
    int code = 0;
    code ^= NotifyType.GetHashCode();
    code ^= Id.GetHashCode();
    code ^= UniqueId.GetHashCode();
    if(ResourcePath != null) {
      code ^= ResourcePath.GetHashCode();
    }
    if(ResourceItem != null) {
      code ^= ResourceItem.GetHashCode();
    }
    return code;
  }

  // Monster Equal Method.
  public override bool Equals(object obj) {
    return ((obj is NotifyResourceData) && (this == (NotifyResourceData) obj));
  }

  public static bool operator==(NotifyResourceData lhs, NotifyResourceData rhs)
  {
    //Equal if they are the same object, or both null.
    if(object.ReferenceEquals(lhs, rhs)) {
      return true;
    }
    
    // Reaching this check means the two are not the same reference, so exactly one null makes them
    // unequal.
    if((object)lhs == null || (object)rhs == null) {
      return false;
    }
    //Need a priority operator, casting bool to int makes it less clear but needed
    int cmp = 1
      & ((lhs.NotifyType == rhs.NotifyType) ? 1 : 0)
      & ((lhs.Id == rhs.Id) ? 1 : 0)
      & ((lhs.UniqueId == rhs.UniqueId) ? 1 : 0)
      & ((lhs.ResourcePath == rhs.ResourcePath) ? 1 : 0)
      & ((lhs.ResourceItem == rhs.ResourceItem) ? 1 : 0)
      ;
    // Every comparison runs because & does not short-circuit, and any mismatch makes cmp 0.
    return cmp != 0;
  }

  public static bool operator!=(NotifyResourceData lhs, NotifyResourceData rhs)
  {
    return !(lhs == rhs);
  }

  // String Conversion.
  public override string ToString() {
    StringBuilder ret = new StringBuilder("NotifyResourceData");

    ret.Append("; notify_type=");
    ret.Append(NotifyType.ToString());

    ret.Append("; id=");
    ret.Append(Id.ToString());

    ret.Append("; unique_id=");
    ret.Append(UniqueId.ToString());

    if( ResourcePath != null ) {
      ret.Append("; resource_path=");
      ret.Append(ResourcePath.ToString());
    } else {
      ret.Append("; resource_path='");
      ret.Append("none");
      ret.Append("'");
    }

    // A set ResourceItem is printed by its own ToString, and a null one as 'none', e.g.
    // "NotifyResourceData; notify_type=...; id=1; unique_id=2; resource_path=/a;
    // resource_item='none'".
    if( ResourceItem != null ) {
      ret.Append("; resource_item=");
      ret.Append(ResourceItem.ToString());
    } else {
      ret.Append("; resource_item='");
      ret.Append("none");
      ret.Append("'");
    }

    return ret.ToString();
  }
}
}
