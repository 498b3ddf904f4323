/*
 * Tree node whose children are added one by one through its Add methods. It owns a private
 * ObservableCollection and exposes it to views only through the read-only SubItems wrapper, which
 * reflects each addition. Every child gets this node's Manager, is appended at the end and is
 * returned to the caller.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lobster.MVVM.VM.TreeVM
    {
    //
    // Węzeł służący do reprezentacji podkatalogu w katalogu modułów
    //
    class TreeStaticNodeVM : TreeNodeVM, ITreeStaticNode, ITreeNodeFactory
        {
        ObservableCollection<ITreeNodeVM> subItems;

        public TreeStaticNodeVM(Manager manager, object item, string displayNameProperty)
            : base (manager, item, displayNameProperty)
            {
            subItems = new ObservableCollection<ITreeNodeVM>();
            SubItems = new ReadOnlyObservableCollection<ITreeNodeVM>(subItems);
            }

        //
        // Fabryki obiektów podrzędnych drzewie
        //
        public ITreeLeafVM AddLeaf(object item, string displayNameProperty)
            {
            TreeLeafVM tlfVM = new TreeLeafVM(Manager, item, displayNameProperty);

            subItems.Add(tlfVM);
            return tlfVM;
            }
        public ITreeStaticNode AddStaticNode(object item, string displayNameProperty)
            {
            TreeStaticNodeVM staticNodeVM = new TreeStaticNodeVM(Manager, item, displayNameProperty);

            subItems.Add(staticNodeVM);
            return staticNodeVM;
            }
        public ITreeDynamicNode AddDynamicNode(object item, string displayNameProperty, System.Collections.ICollection subItems, TCreateItemBox createItemBox)
            {
            TreeDynamicNodeVM dN = new TreeDynamicNodeVM(Manager, item, displayNameProperty, subItems, createItemBox);

            // The parameter named subItems hides the field, so this. is needed to add to the
            // children list rather than to the passed source collection.
            this.subItems.Add(dN);
            return dN;
            }
        }
    }
