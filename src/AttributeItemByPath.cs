/*
 * Holds an attribute that is addressed by a path string rather than by an id, with its value and
 * an optional property set, and treats it as a value. The copy constructor makes a separate copy
 * of Properties. Equality and hashing cover Path, Value and Properties.
 * AttributeItemByPathMarshaller sends these fields in that order.
 */
using System;
using System.Linq;
using System.Text;

namespace Ixvera.IFace.Persisti
{
public class AttributeItemByPath {
  public string Path { get; set; } = "";

  public string Value { get; set; } = "";

  public bool HasProperties
  {
    // Reports whether the optional Properties is present; null means it is absent, both here and
    // on the wire.
    get { return Properties!=null; }
  }
  public AttributeProperties Properties { get; set; } = null;

  // Default Constructor.
  public AttributeItemByPath() {
  }

  // Copy Constructor.
  public AttributeItemByPath(AttributeItemByPath orig) {
    Path = orig.Path;
    Value = orig.Value;
    {
       var tmp = orig.Properties;
       // A separate AttributeProperties is made for the copy, so the two objects do not share
       // property state.
       Properties = (tmp==null ? null : new AttributeProperties(tmp));
    }
  }

  /// <summary>
  /// XORs the hashes of the non-null fields, so equal Path and Value strings cancel, e.g. Path "a"
  /// with Value "a" hashes like an item with neither.
  /// </summary>
  public override int GetHashCode() {
    int code = 0;
    if(Path != null) {
      code ^= Path.GetHashCode();
    }
    if(Value != null) {
      code ^= Value.GetHashCode();
    }
    if(Properties != null) {
      code ^= Properties.GetHashCode();
    }
    return code;
  }

  // Monster Equal Method.
  public override bool Equals(object obj) {
    return ((obj is AttributeItemByPath) && (this == (AttributeItemByPath) obj));
  }

  public static bool operator==(AttributeItemByPath lhs, AttributeItemByPath rhs)
  {
    if(object.ReferenceEquals(lhs, rhs)) {
      return true;
    }
    
    if((object)lhs == null || (object)rhs == null) {
      return false;
    }
    // Uses short-circuit &&, so the comparison stops at the first field that differs; Path and
    // Value are compared as ordinal strings.
    return true
      && lhs.Path == rhs.Path
      && lhs.Value == rhs.Value
      && lhs.Properties == rhs.Properties
      ;
  }

  public static bool operator!=(AttributeItemByPath lhs, AttributeItemByPath rhs)
  {
    return !(lhs == rhs);
  }

  // String Conversion.
  public override string ToString() {
    StringBuilder ret = new StringBuilder("AttributeItemByPath");

    // Null fields print as 'none' in quotes, e.g. "AttributeItemByPath; path=a/b; value='none';
    // properties='none'".
    if( Path != null ) {
      ret.Append("; path=");
      ret.Append(Path.ToString());
    } else {
      ret.Append("; path='");
      ret.Append("none");
      ret.Append("'");
    }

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

    return ret.ToString();
  }
}
}
