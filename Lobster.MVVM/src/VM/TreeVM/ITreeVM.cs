using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lobster.Components;

namespace Lobster.MVVM.VM.TreeVM
{
  /// <summary>
  /// Wraps one element of a dynamic node's source collection in a tree node under the given parent.
  /// </summary>
  public delegate ITreeNodeVM TCreateItemBox(ITreeDynamicNode parent, object subItem);

  public interface ITreeNodeFactory
  {
    /// <summary>
    /// displayNameProperty names the property of item whose value is shown as the node text.
    /// </summary>
    ITreeLeafVM AddLeaf(object item, string displayNameProperty);
    ITreeStaticNode AddStaticNode(object item, string displayNameProperty);

    /// <summary>
    /// Add new dynamic node.
    /// </summary>
    /// <param name="item">Represented item.</param>
    /// <param name="displayNameProperty">Displayed node name.</param>
    /// <param name="subItems">Source collection with child items. Must be suppported by creaeteItemBox.</param>
    /// <param name="createItemBox">Item creator delegate.</param>
    /// <returns></returns>
    ITreeDynamicNode AddDynamicNode(object item, string displayNameProperty, ICollection subItems, TCreateItemBox createItemBox);
  }

  public interface ITreeNodeVM : INotifyPropertyChanged, ITemplateNameProvider
  {
    /// <summary>
    /// Read-only so children change only through the node itself.
    /// </summary>
    ReadOnlyObservableCollection<ITreeNodeVM> SubItems { get; }
    object Item { get; }
    string DisplayName { get; }
    /// <summary>
    /// DefaultDisplayName is settable separately from the read-only DisplayName.
    /// </summary>
    string DefaultDisplayName { get; set; }
    bool IsSelected { get; set; }
    /// <summary>
    /// Redeclared with a setter, adding write access to the read-only ITemplateNameProvider member.
    /// </summary>
    string TemplateName { get; set; }
  }

  /// <summary>
  /// A dynamic node builds its children from a source collection through a TCreateItemBox delegate.
  /// </summary>
  public interface ITreeDynamicNode : ITreeNodeVM
  {
    ITreeLeafVM CreateLeaf(object item, string displayNameProperty);
    /// <summary>
    /// Creating nested dynamic nodes lets each level supply its own collection and creator
    /// delegate.
    /// </summary>
    ITreeDynamicNode CreateDynamicNode(object item, string displayNameProperty, ICollection subItems, TCreateItemBox createItemBox);
  }

  /// <summary>
  /// A node without children.
  /// </summary>
  public interface ITreeLeafVM : ITreeNodeVM
  {
  }

  /// <summary>
  /// A node whose children are added to it one by one.
  /// </summary>
  public interface ITreeStaticNode : ITreeNodeVM, ITreeNodeFactory
  {
  }
}
