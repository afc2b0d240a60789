/*
 * Tests navigating and editing the resource tree through the session's proxies. They cover
 * creating, adding, replacing and removing children, and lookups by path, unique identifier, child
 * id and attribute value. They also walk siblings and check the null-and-false results of lookups
 * that find nothing. Each test starts from the root of a fresh Connection, fetched in the
 * constructor and disposed afterwards. The helpers assert success, so a failed setup stops the
 * test early.
 */
using System.Collections.Generic;
using Ixvera.IFace.Persisti;
using Xunit;

namespace Persisti.Tests
{
  /// <summary>
  /// Finding, building and walking resources through the client's proxies.
  /// </summary>
  public class TreeTests : System.IDisposable
  {
    private Connection mConnection = new Connection();
    private IResource mRoot;

    public TreeTests()
    {
      mRoot = mConnection.Session.GetRoot();
    }

    public void Dispose()
    {
      mConnection.Dispose();
    }

    /// <summary>
    /// Creates a child with default properties and fails the test unless the out flag reports
    /// success, so creations can be chained as in Create(Create(mRoot, 10), 20).
    /// </summary>
    private IResource Create(IResource parent, int id)
    {
      bool success;
      IResource child = parent.CreateChildResource(id, new ResourceProperties(), out success);
      Assert.True(success);
      return child;
    }

    private static void AddAttribute(IResource resource, int id, string value)
    {
      Assert.True(resource.CreateAttribute(new AttributeItem { Id = id, Value = value }));
    }

    [Fact]
    public void FindsResourcesByPathAndUniqueIdentifier()
    {
      IResource machines = Create(mRoot, 10);
      IResource lathe = Create(machines, 20);
      Create(machines, 30);
      bool success;

      Assert.Equal(0, mRoot.GetResourceId());
      Assert.Equal(2, machines.GetNofChildResources());
      Assert.Equal("/10/20", lathe.GetResourcePath());
      // Assert.Same shows that a lookup by path hands back the very proxy already held for that
      // resource, not a new one.
      Assert.Same(lathe, mConnection.Session.GetResourceByPath("/10/20", out success));
      Assert.True(success);
      IResource found = mConnection.Session.GetResourceByUniqueIdentifier(lathe.GetUniqueIdentifier(), out success);
      Assert.True(success);
      Assert.Equal(20, found.GetResourceId());
      Assert.NotEqual(machines.GetUniqueIdentifier(), lathe.GetUniqueIdentifier());
    }

    [Fact]
    public void BuildsTheTree()
    {
      bool success;
      IResource machines = Create(mRoot, 10);
      IResource loose = mConnection.Session.CreateResource(20, new ResourceProperties(), out success);
      Assert.True(success);
      Assert.True(machines.AddChildResource(loose));
      Assert.Equal("/10/20", loose.GetResourcePath());

      IResource replacement = mConnection.Session.CreateResource(21, new ResourceProperties(), out success);
      // Replacing detaches the old child: id 20 is gone from machines, and loose no longer has a
      // parent.
      Assert.True(machines.ReplaceChildResource(loose, replacement));
      Assert.False(machines.HasChildResource(20));
      Assert.False(loose.HasParentResource());

      IResource tagged = Create(machines, 30);
      AddAttribute(tagged, 1, "scrap");
      Create(machines, 40);
      // Child 30 carries attribute 1 = "scrap" and is removed by that value; child 21 is then
      // removed directly, so only 40 remains.
      Assert.True(machines.RemoveChildResourceByAttributeValue(1, "scrap"));
      Assert.True(machines.RemoveChildResource(replacement));
      Assert.Equal(new[] { 40 }, Ids(machines.GetAllChildResources()));

      machines.RemoveAllChildResources();
      Assert.Equal(0, machines.GetNofChildResources());
    }

    [Fact]
    public void WalksTheTree()
    {
      IResource machines = Create(mRoot, 10);
      IResource lathe = Create(machines, 20);
      IResource mill = Create(machines, 30);
      // Lathe stores an unexpanded placeholder and the variable is set only afterwards, yet the
      // lookup by "lathe" finds it, while the unconverted lookup matches the raw text. The
      // variable is process-wide and stays set after the test.
      AddAttribute(lathe, 1, "%PERSISTI_TEST_KIND%");
      AddAttribute(mill, 1, "mill");
      System.Environment.SetEnvironmentVariable("PERSISTI_TEST_KIND", "lathe");
      bool success;

      Assert.True(machines.HasChildResource(30));
      Assert.Same(mill, machines.GetChildResource(30));
      Assert.Same(mill, mRoot.GetChildResourceByPath("10/30", out success));
      Assert.Same(lathe, machines.GetChildResourceByAttributeValue(1, "lathe", out success));
      Assert.Same(lathe, machines.GetChildResourceByUnconvertedAttributeValue(1, "%PERSISTI_TEST_KIND%", out success));
      // Siblings are walked in the same order that GetAllChildResources lists them: 20, then 30.
      Assert.Same(lathe, machines.GetFirstChildResource(out success));
      Assert.Same(mill, machines.GetNextChildResource(lathe, out success));
      Assert.Equal(new[] { 20, 30 }, Ids(machines.GetAllChildResources()));
      Assert.True(mill.HasParentResource());
      Assert.Same(machines, mill.GetParentResource(out success));
      Assert.True(success);
      Assert.False(mRoot.HasParentResource());
    }

    private static List<int> Ids(List<IResource> resources)
    {
      return resources.ConvertAll(resource => resource.GetResourceId());
    }

    [Fact]
    public void WhatMatchesNothingGivesNullAndFalse()
    {
      Create(Create(mRoot, 10), 20);
      bool success;

      Assert.Null(mConnection.Session.GetResourceByPath("/10/99", out success));
      Assert.False(success);
      Assert.Null(mConnection.Session.GetResourceByUniqueIdentifier(12345, out success));
      Assert.False(success);
      Assert.Null(mRoot.GetChildResourceByAttributeValue(1, "none", out success));
      Assert.False(success);
      Assert.Null(mRoot.GetChildResource(99));
      Assert.Null(mRoot.GetParentResource(out success));
      Assert.False(success);
      // A string-attribute lookup that finds nothing returns an empty string rather than null,
      // paired with a false flag.
      Assert.Equal("", mConnection.Session.GetStringAttributeByPath("/10/20/1", out success));
      Assert.False(success);
    }

    [Fact]
    public void CreateChildResourceGivesTheExistingChildUnlessTheParentIsADynamicList()
    {
      IResource machines = Create(mRoot, 10);
      IResource first = Create(machines, 20);
      bool success;

      // Without DynamicList, a repeated id returns the existing child with success false, and the
      // count stays at 1.
      Assert.Same(first, machines.CreateChildResource(20, new ResourceProperties(), out success));
      Assert.False(success);
      Assert.Equal(1, machines.GetNofChildResources());

      // A DynamicList parent accepts the same id twice, giving two distinct children.
      IResource dynamicList = mRoot.CreateChildResource(12, new ResourceProperties { DynamicList = true }, out success);
      IResource one = Create(dynamicList, 20);
      IResource two = Create(dynamicList, 20);
      Assert.NotSame(one, two);
      Assert.Equal(2, dynamicList.GetNofChildResources());
    }

    [Fact]
    public void WalkingStopsPastTheLastChild()
    {
      IResource machines = Create(mRoot, 10);
      bool success;

      Assert.Null(machines.GetFirstChildResource(out success));
      Assert.False(success);

      IResource only = Create(machines, 20);
      Assert.Same(only, machines.GetFirstChildResource(out success));
      // Asking for the sibling after the last child gives null and false.
      Assert.Null(machines.GetNextChildResource(only, out success));
      Assert.False(success);
    }
  }
}
