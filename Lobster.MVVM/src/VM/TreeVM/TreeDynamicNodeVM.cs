/*
 * Tree node whose children mirror an external collection: a CollectionJoiner wraps each source
 * object through the supplied createItemBox callback, which also receives this node, and SubItems
 * exposes the joined result. CreateLeaf and CreateDynamicNode build children that share this
 * node's Manager and default display name without adding them anywhere, which suits calls from
 * inside that callback.
 */
using System.Collections;
using System.Collections.Generic;

using Lobster.Components.Collections.Joiner;

namespace Lobster.MVVM.VM.TreeVM
    {
    //
    // Węzeł drzewa o dynamicznej zawartości.
    //
    class TreeDynamicNodeVM : TreeNodeVM, ITreeDynamicNode
        {
        public TreeDynamicNodeVM(Manager manager, object item, string displayNameProperty,
            System.Collections.ICollection subItems,
            TCreateItemBox createItemBox)
            : base(manager, item, displayNameProperty)
            {
            // Without a callback no joiner is built and SubItems stays unset, so tree walks treat
            // the node as childless.
            if (createItemBox != null)
                {
                CollectionJoiner<ITreeNodeVM> collectionJoiner = new CollectionJoiner<ITreeNodeVM>();
                collectionJoiner.CreateItemBox = (object o) => {
                    return createItemBox.Invoke(this, o);
                    };
                collectionJoiner.Collections.Add(subItems);
                SubItems = collectionJoiner.JoinedCollection;
                }
            }

        public ITreeLeafVM CreateLeaf(object item, string displayNameProperty)
            {
            return new TreeLeafVM(Manager, item, displayNameProperty) { DefaultDisplayName = Manager.DefaultDisplayName };
            }
        public ITreeDynamicNode CreateDynamicNode(object item, string displayNameProperty,
            System.Collections.ICollection subItems, TCreateItemBox createItemBox)
            {
            return new TreeDynamicNodeVM(Manager, item, displayNameProperty, subItems, createItemBox) { DefaultDisplayName = Manager.DefaultDisplayName };
            }
        }
    }
