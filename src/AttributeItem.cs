/*
 * Holds one attribute value with its id, its parent id and an optional property set, and treats it
 * as a value. The copy constructor makes a separate copy of Properties. Equals, ==, != and
 * GetHashCode all use the same four fields. AttributeItemMarshaller sends these fields in the
 * order Id, Value, Properties, ParentId.
 */
using System;
using System.Linq;
using System.Text;

namespace Ixvera.IFace.Persisti
{
public class AttributeItem {
  public int Id { get; set; }

  public string Value { get; set; } = "";

  /// <summary>
  /// True exactly when Properties is set; the marshaller writes a null Properties as an absent
  /// optional behind a false flag.
  /// </summary>
  public bool HasProperties
  {
    get { return Properties!=null; }
  }
  public AttributeProperties Properties { get; set; } = null;

  public int ParentId { get; set; }

  // Default Constructor.
  public AttributeItem() {
  }

  // Copy Constructor.
  public AttributeItem(AttributeItem orig) {
    Id = orig.Id;
    Value = orig.Value;
    {
       var tmp = orig.Properties;
       // A new AttributeProperties is built from the original, so a later change to the copy's
       // properties does not reach the original; null stays null.
       Properties = (tmp==null ? null : new AttributeProperties(tmp));
    }
    ParentId = orig.ParentId;
  }

  /// <summary>
  /// XORs the field hashes and skips a null Value or Properties. Int32 hashes are the values
  /// themselves, so Id 7 with ParentId 7 adds nothing, and swapping Id and ParentId gives the same
  /// code.
  /// </summary>
  public override int GetHashCode() {
    int code = 0;
    code ^= Id.GetHashCode();
    if(Value != null) {
      code ^= Value.GetHashCode();
    }
    if(Properties != null) {
      code ^= Properties.GetHashCode();
    }
    code ^= ParentId.GetHashCode();
    return code;
  }

  // Monster Equal Method.
  public override bool Equals(object obj) {
    // Delegates to == after a type check, so null or an object of another type gives false.
    return ((obj is AttributeItem) && (this == (AttributeItem) obj));
  }

  public static bool operator==(AttributeItem lhs, AttributeItem rhs)
  {
    //Equal if they are the same object, or both null.
    if(object.ReferenceEquals(lhs, rhs)) {
      return true;
    }
    
    // Here exactly one side is null, because the case where both are null was already caught as
    // reference-equal.
    if((object)lhs == null || (object)rhs == null) {
      return false;
    }
    //Need a priority operator, casting bool to int makes it less clear but needed
    int cmp = 1
      & ((lhs.Id == rhs.Id) ? 1 : 0)
      & ((lhs.Value == rhs.Value) ? 1 : 0)
      & ((lhs.Properties == rhs.Properties) ? 1 : 0)
      & ((lhs.ParentId == rhs.ParentId) ? 1 : 0)
      ;
    // The 0/1 flags are joined with a non-short-circuit &, so every comparison runs, and cmp stays
    // 1 only when all four match.
    return cmp != 0;
  }

  public static bool operator!=(AttributeItem lhs, AttributeItem rhs)
  {
    return !(lhs == rhs);
  }

  // String Conversion.
  public override string ToString() {
    StringBuilder ret = new StringBuilder("AttributeItem");

    ret.Append("; id=");
    ret.Append(Id.ToString());

    // Null fields print as 'none' in quotes, set fields print bare, e.g. "AttributeItem; id=3;
    // value=x; properties='none'; parentId=1".
    if( Value != null ) {
      ret.Append("; value=");
      ret.Append(Value.ToString());
    } else {
      ret.Append("; value='");
      ret.Append("none");
      ret.Append("'");
    }

    if( Properties != null ) {
      ret.Append("; properties=");
      ret.Append(Properties.ToString());
    } else {
      ret.Append("; properties='");
      ret.Append("none");
      ret.Append("'");
    }

    ret.Append("; parentId=");
    ret.Append(ParentId.ToString());

    return ret.ToString();
  }
}
}
