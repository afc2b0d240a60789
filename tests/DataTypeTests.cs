/*
 * Checks the public data types and their marshallers. Values are encoded into one memory stream in
 * sequence and decoded back in the same order, so any mismatch in order or length breaks the
 * decodes that follow. The byte count is compared with the sum of SizeOf results. Equality tests
 * show that == and Equals compare every field, nested properties included, and that copy
 * constructors give a copy its own properties object. NotifyAttributeData is marshalled with a
 * ConnectionHandler from a live Connection because it carries a ParentResource proxy; the other
 * marshallers get null.
 */
using System.Collections.Generic;
using System.IO;
using Ixvera.IFace.Persisti;
using Ixvera.Proglibs.Ipc2;
using Xunit;

namespace Persisti.Tests
{
  /// <summary>
  /// The public data types and their marshallers.
  /// </summary>
  public class DataTypeTests
  {
    /// <summary>
    /// Runs the encoder into a new MemoryStream and rewinds it to position 0, so the returned
    /// reader starts at the first byte written.
    /// </summary>
    private static BinaryReader Written(System.Action<BinaryWriter> encode)
    {
      MemoryStream buffer = new MemoryStream();
      encode(new BinaryWriter(buffer));
      buffer.Position = 0;
      return new BinaryReader(buffer);
    }

    [Fact]
    public void ListsSurviveARoundTrip()
    {
      // Shared by the first item. The by-path item gets its own copy.
      AttributeProperties properties = new AttributeProperties { Notification = true, Access = AccessType.Inherit, Backup = BackupType.Engine };
      List<AttributeItem> items = new List<AttributeItem>
      {
        new AttributeItem { Id = 1, Value = "größe", Properties = properties, ParentId = 7 },
        new AttributeItem { Id = 2, Value = "", ParentId = 7 },
      };
      List<AttributeItemByPath> byPath = new List<AttributeItemByPath>
      {
        new AttributeItemByPath { Path = "/1/2", Value = "x" },
        new AttributeItemByPath { Path = "/1/3", Value = "y", Properties = new AttributeProperties(properties) },
      };
      // A negative element is ordinary data here. Only a negative count is rejected (see 462).
      List<int> ids = new List<int> { 3, -1, 5 };
      List<string> paths = new List<string> { "/a", "" };
      ResourceProperties resourceProperties = new ResourceProperties { DynamicList = true, Access = AccessType.ReadWrite, Backup = BackupType.Service };

      // The encode order must match the decode order below, since every value shares one stream.
      BinaryReader reader = Written(writer =>
      {
        AttributeItemsMarshaller.Encode(writer, items, null);
        AttributeItemsByPathMarshaller.Encode(writer, byPath, null);
        AttributeIdsMarshaller.Encode(writer, ids, null);
        AttributePathsMarshaller.Encode(writer, paths, null);
        ResourcePropertiesMarshaller.Encode(writer, resourceProperties, null);
        ResourceNotifyTypeMarshaller.Encode(writer, ResourceNotifyType.Replaced, null);
      });

      Assert.Equal(items, AttributeItemsMarshaller.Decode(reader, null));
      Assert.Equal(byPath, AttributeItemsByPathMarshaller.Decode(reader, null));
      Assert.Equal(ids, AttributeIdsMarshaller.Decode(reader, null));
      Assert.Equal(paths, AttributePathsMarshaller.Decode(reader, null));
      // Compared with the type's == operator instead of Assert.Equal.
      Assert.True(resourceProperties == ResourcePropertiesMarshaller.Decode(reader, null));
      Assert.Equal(ResourceNotifyType.Replaced, ResourceNotifyTypeMarshaller.Decode(reader, null));
      // The position equals the length, so decoding consumed exactly what was written.
      Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
      // The added 4 stands for the ResourceNotifyType value, the only encoded value without a
      // SizeOf call here.
      Assert.Equal(reader.BaseStream.Length, 4 + AttributeItemsMarshaller.SizeOf(items) + AttributeItemsByPathMarshaller.SizeOf(byPath) + AttributeIdsMarshaller.SizeOf(ids) + AttributePathsMarshaller.SizeOf(paths) + ResourcePropertiesMarshaller.SizeOf(resourceProperties));
    }

    [Fact]
    public void NotifyAttributeDataSurvivesARoundTripOnAConnection()
    {
      using (Connection connection = new Connection())
      {
        IResource root = connection.Session.GetRoot();
        // The root proxy, cast to IProxy, supplies the connection handler the marshaller uses for
        // ParentResource.
        ConnectionHandler ch = ((IProxy)root).GetConnectionHandler();
        NotifyAttributeData withInt = new NotifyAttributeData { Id = 1, UniqueId = 2, StrValue = "42", IntValue = 42, ResourcePath = "/", ParentResource = root };
        // Copies withInt, then covers the other branch: a null IntValue and DeprecatedUpdateUsage
        // set to true.
        NotifyAttributeData withoutInt = new NotifyAttributeData(withInt) { StrValue = "x", IntValue = null, DeprecatedUpdateUsage = true };

        BinaryReader reader = Written(writer =>
        {
          NotifyAttributeDataMarshaller.Encode(writer, withInt, ch);
          NotifyAttributeDataMarshaller.Encode(writer, withoutInt, ch);
        });

        Assert.True(withInt == NotifyAttributeDataMarshaller.Decode(reader, ch));
        Assert.True(withoutInt == NotifyAttributeDataMarshaller.Decode(reader, ch));
        // Only the two notify items were written, so there is no extra term in the sum.
        Assert.Equal(reader.BaseStream.Length, NotifyAttributeDataMarshaller.SizeOf(withInt) + NotifyAttributeDataMarshaller.SizeOf(withoutInt));
      }
    }

    [Fact]
    public void EqualityNeedsEveryField()
    {
      AttributeItem item = new AttributeItem { Id = 1, Value = "v", Properties = new AttributeProperties(), ParentId = 3 };
      AttributeItem copy = new AttributeItem(item);
      Assert.True(item == copy);
      Assert.Equal(item.GetHashCode(), copy.GetHashCode());
      Assert.Equal(item.ToString(), copy.ToString());
      // The copy constructor made a new properties object, so the change at 435 leaves item
      // untouched and 436 sees a difference.
      Assert.NotSame(item.Properties, copy.Properties);

      copy.Properties.Temporary = true;
      Assert.True(item != copy);
      // ParentId alone is enough to break equality.
      Assert.False(item.Equals(new AttributeItem(item) { ParentId = 4 }));
      // Comparing with null on either side returns false instead of throwing, and two nulls
      // compare equal.
      Assert.False(item == null);
      Assert.False(null == item);
      Assert.True((AttributeItem)null == null);
      Assert.False(item.Equals("v"));

      AttributeItemByPath byPath = new AttributeItemByPath { Path = "/1", Value = "v" };
      Assert.True(byPath == new AttributeItemByPath(byPath));
      // Null Properties and a default AttributeProperties count as different.
      Assert.True(byPath != new AttributeItemByPath(byPath) { Properties = new AttributeProperties() });

      ResourceProperties properties = new ResourceProperties { DynamicList = true };
      Assert.True(properties == new ResourceProperties(properties));
      // Backup set to None differs from a fresh ResourceProperties, so the default Backup is not
      // None.
      Assert.True(properties != new ResourceProperties(properties) { Backup = BackupType.None });
      Assert.False(properties.Equals(null));

      NotifyResourceData resource = new NotifyResourceData { NotifyType = ResourceNotifyType.Added, Id = 1, UniqueId = 2, ResourcePath = "/1" };
      Assert.True(resource == new NotifyResourceData(resource));
      Assert.True(resource != new NotifyResourceData(resource) { UniqueId = 3 });

      NotifyAttributeData attribute = new NotifyAttributeData { Id = 1, StrValue = "5", IntValue = 5 };
      Assert.True(attribute == new NotifyAttributeData(attribute));
      // A null IntValue differs from 5 even when StrValue matches.
      Assert.True(attribute != new NotifyAttributeData(attribute) { IntValue = null });
      Assert.False(attribute.Equals(null));
    }

    [Fact]
    public void NegativeElementCountIsRejected()
    {
      // Each list decoder reads a count first. A count of -1 is rejected with
      // InvalidDataException.
      Assert.Throws<InvalidDataException>(() => AttributeItemsMarshaller.Decode(Written(writer => writer.Write(-1)), null));
      Assert.Throws<InvalidDataException>(() => AttributeIdsMarshaller.Decode(Written(writer => writer.Write(-1)), null));
      Assert.Throws<InvalidDataException>(() => AttributePathsMarshaller.Decode(Written(writer => writer.Write(-1)), null));
      Assert.Throws<InvalidDataException>(() => AttributeItemsByPathMarshaller.Decode(Written(writer => writer.Write(-1)), null));
    }
  }
}
