/*
 * Tests the tree view models that Manager builds. A dynamic node keeps one child for each item of
 * a source collection, and a node's display name comes from an item property, from the literal
 * text given, or from the manager's default. Selection is kept in step both ways between a node's
 * IsSelected and the manager's SelectedItem, across levels of the tree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lobster.Components;
using Lobster.MVVM.VM.TreeVM;
using Xunit;

namespace Lobster.Tests
{
    /// <summary>
    /// The tree view models as the tab properties and bookmark windows build them through Manager.
    /// </summary>
    public class TreeVMTests
    {
        /// <summary>
        /// Raises PropertyChanged for Name, which lets a node that shows Name update its display
        /// name.
        /// </summary>
        public class Named : ChangeNotifyingObject
        {
            string name;
            public string Name
            {
                get { return name; }
                set { name = value; OnPropertyChanged("Name"); }
            }
        }

        [Fact]
        public void DynamicNodeChildrenFollowTheSourceCollection()
        {
            var manager = new Manager();
            var source = new ObservableCollection<Named> { new Named { Name = "a" } };
            // The delegate builds a leaf for each source item, showing its Name; item a exists
            // before the node is made.
            var root = manager.AddDynamicNode(this, "Root", source, (parent, item) => parent.CreateLeaf(item, "Name"));

            source.Add(new Named { Name = "b" });
            Assert.Equal(new[] { "a", "b" }, root.SubItems.Select(n => n.DisplayName));

            // Removing the source item removes its node, leaving only b.
            source.RemoveAt(0);
            Assert.Equal(new[] { "b" }, root.SubItems.Select(n => n.DisplayName));
        }

        [Fact]
        public void NodeNamesComeFromTheItemPropertyOrTheLiteralOrTheDefault()
        {
            var manager = new Manager { DefaultDisplayName = "(unnamed)" };
            var item = new Named { Name = "first" };
            var byProperty = manager.AddLeaf(item, "Name");
            // General is not a property of Named, so the text itself is the display name.
            var literal = manager.AddLeaf(item, "General");
            // The Name of this item is null, so DefaultDisplayName is shown.
            var empty = manager.AddLeaf(new Named(), "Name");

            var changes = new List<string>();
            byProperty.PropertyChanged += (o, e) => changes.Add(e.PropertyName);
            // Changing the item's Name updates the node's DisplayName and raises its change.
            item.Name = "second";

            Assert.Equal("second", byProperty.DisplayName);
            Assert.Contains("DisplayName", changes);
            Assert.Equal("General", literal.DisplayName);
            Assert.Equal("(unnamed)", empty.DisplayName);
        }

        [Fact]
        public void SelectingANodeMakesItTheSelectedItemAndClearsTheOther()
        {
            var manager = new Manager();
            var first = manager.AddLeaf(this, "First");
            var folder = manager.AddStaticNode(this, "Folder");
            // The second leaf is a child of the folder node, not of the root, so selection is
            // tracked below the top level too.
            var second = folder.AddLeaf(this, "Second");
            var changes = 0;
            manager.PropertyChanged += (o, e) => { if (e.PropertyName == "SelectedItem") changes++; };

            // Selecting a node through IsSelected makes it the manager's SelectedItem and raises
            // SelectedItem's change.
            first.IsSelected = true;
            Assert.Same(first, manager.SelectedItem);
            Assert.True(changes > 0);

            // Setting SelectedItem the other way clears IsSelected on the node that was selected
            // before.
            manager.SelectedItem = second;
            Assert.Same(second, manager.SelectedItem);
            Assert.False(first.IsSelected);
        }
    }
}
