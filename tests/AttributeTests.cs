/*
 * Tests attribute reads and writes on one resource in a fresh in-memory service. xUnit builds a
 * new instance for each test, so the constructor and Dispose wrap every test. The constructor
 * makes resource 10 under the root and resource 20 under it. Each test then adds attributes to
 * resource 20 through Add and reads them back by id, by path, or in batches. Converted reads
 * expand %PERSISTI_TEST_HOME% from the process environment, while unconverted reads and writes
 * keep the stored text as it is.
 */
using System;
using System.Collections.Generic;
using Ixvera.IFace.Persisti;
using Xunit;

namespace Persisti.Tests
{
  /// <summary>
  /// Reading and writing attributes by id, by path and many at once.
  /// </summary>
  public class AttributeTests : IDisposable
  {
    /// <summary>
    /// One connection per instance. Disposing it disconnects and unregisters the server, so the
    /// next test can host the service again.
    /// </summary>
    private Connection mConnection = new Connection();
    /// <summary>
    /// Resource 20 under resource 10, so its attributes have paths /10/20/&lt;id&gt;.
    /// </summary>
    private IResource mMachine;

    public AttributeTests()
    {
      bool success;
      // The success flags are not checked here. Later path assertions would fail if creation had
      // not worked.
      IResource machines = mConnection.Session.GetRoot().CreateChildResource(10, new ResourceProperties(), out success);
      mMachine = machines.CreateChildResource(20, new ResourceProperties(), out success);
      // Sets the variable for the whole process. Converted reads then turn %PERSISTI_TEST_HOME%
      // into /home/test, as at 176 and 222.
      Environment.SetEnvironmentVariable("PERSISTI_TEST_HOME", "/home/test");
    }

    public void Dispose()
    {
      mConnection.Dispose();
    }

    /// <summary>
    /// Asserts that creation succeeded. Null properties make an item without properties, which
    /// comes back with HasProperties false (see 248).
    /// </summary>
    private void Add(int id, string value, AttributeProperties properties = null)
    {
      Assert.True(mMachine.CreateAttribute(new AttributeItem { Id = id, Value = value, Properties = properties }));
    }

    [Fact]
    public void ReadsAndWritesAttributesById()
    {
      Add(1, "");
      Add(2, "");
      Add(3, "");
      Add(4, "");

      // A second create with an id that already exists returns false.
      Assert.False(mMachine.CreateAttribute(new AttributeItem { Id = 1 }));
      Assert.True(mMachine.SetStringAttribute(1, "lathe"));
      Assert.True(mMachine.SetIntAttribute(2, -42));
      Assert.True(mMachine.SetBooleanAttribute(3, true));
      Assert.True(mMachine.SetStringAttributeSecret(4, "s3cret"));
      Assert.Equal("lathe", mMachine.GetStringAttribute(1));
      Assert.Equal(-42, mMachine.GetIntAttribute(2));
      Assert.True(mMachine.GetBooleanAttribute(3));
      Assert.Equal("s3cret", mMachine.GetStringAttributeSecret(4));

      // The deprecated setter still overwrites: 7 replaces -42.
      Assert.True(mMachine.DeprecatedSetIntAttribute(2, 7));
      Assert.Equal(7, mMachine.GetIntAttribute(2));
      Assert.True(mMachine.SetStringAttributeUnconverted(1, "mill"));
      bool success;
      Assert.Equal("mill", mMachine.GetStringAttributeUnconverted(1, out success));
      Assert.True(success);

      // Deleting attribute 4 leaves the others, as the check on 3 shows.
      Assert.True(mMachine.DeleteAttribute(4));
      Assert.False(mMachine.HasAttribute(4));
      Assert.True(mMachine.HasAttribute(3));
    }

    [Fact]
    public void ReadsAndWritesAttributesByPath()
    {
      Add(1, "lathe");
      Add(2, "0");
      IServerSession session = mConnection.Session;
      bool success;

      // Session paths start at the root: /10/20/1 walks resource 10, then resource 20, then
      // attribute 1.
      Assert.True(session.SetStringAttributeByPath("/10/20/1", "mill"));
      // An unconverted write stores the %...% text literally.
      Assert.True(session.SetStringAttributeByPathUnconverted("/10/20/2", "%PERSISTI_TEST_HOME%"));
      Assert.Equal("mill", session.GetStringAttributeByPath("/10/20/1", out success));
      Assert.True(success);
      Assert.Equal("%PERSISTI_TEST_HOME%", session.GetStringAttributeByPathUnconverted("/10/20/2", out success));
      // The same stored text read converted through the root, with a path that has no leading
      // slash, comes back expanded.
      Assert.Equal("/home/test", session.GetRoot().GetStringAttributeByPath("10/20/2", out success));
      Assert.True(success);
    }

    [Fact]
    public void ReadsAndWritesManyAttributesAtOnce()
    {
      Add(1, "lathe");
      Add(2, "%PERSISTI_TEST_HOME%");
      Add(3, "0");
      List<AttributeItem> items;

      // The by-path batch then overwrites attribute 3 from 5 to 6, so the read at 192 expects mill
      // and 6.
      Assert.True(mMachine.SetMultipleAttribute(new List<AttributeItem> { new AttributeItem { Id = 1, Value = "mill" }, new AttributeItem { Id = 3, Value = "5" } }));
      Assert.True(mConnection.Session.GetRoot().SetMultipleAttributeByPath(new List<AttributeItemByPath> { new AttributeItemByPath { Path = "10/20/3", Value = "6" } }));

      Assert.True(mMachine.GetMultipleAttribute(new List<int> { 1, 3 }, out items));
      Assert.Equal(new[] { "mill", "6" }, items.ConvertAll(item => item.Value));
      // ParentId on each returned item is 20, the id of the resource that owns the attribute.
      Assert.All(items, item => Assert.Equal(20, item.ParentId));
      Assert.True(mConnection.Session.GetRoot().GetMultipleAttributeByPath(new List<string> { "10/20/2", "/10/20/1" }, out items));
      // Results follow the order of the request, not the id order: 2 then 1 gives /home/test, then
      // mill. Paths with and without a leading slash are both accepted on the root.
      Assert.Equal(new[] { "/home/test", "mill" }, items.ConvertAll(item => item.Value));

      // The true flag converts values and false keeps stored text. Both lists come back in id
      // order 1, 2, 3, so index 1 is attribute 2.
      Assert.Equal(new[] { "mill", "/home/test", "6" }, mMachine.GetAllAttributes(true).ConvertAll(item => item.Value));
      Assert.Equal(new[] { 1, 2, 3 }, mMachine.GetAllAttributes(false).ConvertAll(item => item.Id));
      Assert.Equal("%PERSISTI_TEST_HOME%", mMachine.GetAllAttributes(false)[1].Value);
    }

    [Fact]
    public void SettersRefuseMissingAndReadOnlyAttributes()
    {
      // A ReadOnly attribute refuses every setter below.
      Add(1, "fixed", new AttributeProperties { Access = AccessType.ReadOnly });
      Add(2, "free", new AttributeProperties { Access = AccessType.ReadWrite });

      Assert.False(mMachine.SetStringAttribute(1, "changed"));
      // Id 9 was never created, so setting it fails.
      Assert.False(mMachine.SetIntAttribute(9, 1));
      Assert.False(mConnection.Session.SetStringAttributeByPath("/10/20/9", "x"));
      // The batch returns false because attribute 1 is read-only. Attribute 2, listed before it,
      // still ends up set (213), so a failing batch does not undo what it already wrote.
      Assert.False(mMachine.SetMultipleAttribute(new List<AttributeItem> { new AttributeItem { Id = 2, Value = "set" }, new AttributeItem { Id = 1, Value = "x" } }));
      Assert.Equal("fixed", mMachine.GetStringAttribute(1));
      Assert.Equal("set", mMachine.GetStringAttribute(2));
    }

    [Fact]
    public void ConvertedValuesExpandEnvironmentVariables()
    {
      // Expansion also works inside a longer string: %PERSISTI_TEST_HOME%/data becomes
      // /home/test/data.
      Add(1, "%PERSISTI_TEST_HOME%/data");
      bool success;

      Assert.Equal("/home/test/data", mMachine.GetStringAttribute(1));
      Assert.Equal("%PERSISTI_TEST_HOME%/data", mMachine.GetStringAttributeUnconverted(1, out success));
      Assert.Equal("/home/test/data", mConnection.Session.GetStringAttributeByPath("/10/20/1", out success));
    }

    [Fact]
    public void GettingManyWithOneMissingIsFalse()
    {
      Add(1, "lathe");
      List<AttributeItem> items;

      // One missing id makes the call return false, but the attribute that was found is still
      // returned: items holds only attribute 1.
      Assert.False(mMachine.GetMultipleAttribute(new List<int> { 1, 2 }, out items));
      Assert.Equal("lathe", Assert.Single(items).Value);
      // Relative paths on resource 20 name its own attributes. Path "2" is missing, so the call
      // fails.
      Assert.False(mMachine.GetMultipleAttributeByPath(new List<string> { "1", "2" }, out items));
    }

    [Fact]
    public void PropertiesCrossTheWireWhenSet()
    {
      // All four fields differ from a fresh AttributeProperties, so the equality check at 247
      // covers each one.
      AttributeProperties properties = new AttributeProperties { Notification = true, Access = AccessType.ReadWrite, Temporary = true, Backup = BackupType.User };
      Add(1, "with", properties);
      Add(2, "without");
      List<AttributeItem> items;

      Assert.True(mMachine.GetMultipleAttribute(new List<int> { 1, 2 }, out items));
      Assert.Equal(properties, items[0].Properties);
      // An attribute created without properties does not come back with defaults filled in.
      Assert.False(items[1].HasProperties);
    }
  }
}
