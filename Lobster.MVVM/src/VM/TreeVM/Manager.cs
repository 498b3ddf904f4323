/*
 * Owns the root tree-node view models and exposes them read-only. Roots are added only through the
 * three Add methods, and each new node gets a reference to this manager. SelectedItem is not
 * stored: it is computed by searching each root's subtree. Setting it asks every root to select
 * the value, then raises a SelectedItem change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;

namespace Lobster.MVVM.VM.TreeVM
{
    public class Manager : Lobster.Components.ChangeNotifyingObject
    {
        public Manager()
        {
            this.treeBase = new ObservableCollection<ITreeNodeVM>();
            // The read-only wrapper over the private collection lets views observe additions while
            // only this class can add roots.
            TreeBase = new ReadOnlyObservableCollection<ITreeNodeVM>(this.treeBase);
        }

        public string DefaultDisplayName { get; set; }

        private ObservableCollection<ITreeNodeVM> treeBase;
        public ReadOnlyObservableCollection<ITreeNodeVM> TreeBase { get; private set;}

        public ITreeNodeVM SelectedItem
        {
            get
            {
                // Roots are searched in order and the first selected node found wins; with no
                // roots or no selection the result is null.
                foreach (ITreeNodeVM node in this.treeBase)
                {
                    ITreeNodeVM selNode = ((TreeNodeVM)node).FindSelectedItem();
                    if (selNode != null)
                        return selNode;
                }
                return null;
            }
            set
            {
                // Assigning the current selection does nothing, so no notification is raised.
                if (value == this.SelectedItem)
                    return;

                foreach (ITreeNodeVM node in this.treeBase)
                {
                    ((TreeNodeVM)node).SelectItem(value);
                }

                // Every root is visited before the notification, so listeners reading SelectedItem
                // see the updated trees.
                OnSelectionChanged();
            }
        }

        private bool deferSelectionChanged;
        private bool DeferSelectionChanged
        {
            get
            {
                return deferSelectionChanged;
            }
            set
            {
                if (value == this.deferSelectionChanged)
                    return;

                deferSelectionChanged = value;
                if (deferSelectionChanged == false)
                {
                    if (selectionChangedWhileDefer)
                    {
                        selectionChangedWhileDefer = false;
                        OnSelectionChanged();
                    }
                }
            }
        }

        private bool selectionChangedWhileDefer;
        internal void OnSelectionChanged()
        {
            if (DeferSelectionChanged)
            {
                selectionChangedWhileDefer = true;
                return;
            }

            OnPropertyChanged("SelectedItem");
        }

        /// <summary>
        /// Each Add method creates the node with a back-reference to this manager, appends it as
        /// the last root, and returns it through its interface.
        /// </summary>
        public ITreeLeafVM AddLeaf(object item, string displayNameProperty)
        {
            TreeLeafVM newNode = new TreeLeafVM(this, item, displayNameProperty);
            this.treeBase.Add(newNode);
            return newNode;
        }

        public ITreeStaticNode AddStaticNode(object item, string displayNameProperty)
        {
            var newNode = new TreeStaticNodeVM(this, item, displayNameProperty);
            this.treeBase.Add(newNode);
            return newNode;
        }

        public ITreeDynamicNode AddDynamicNode(object item, string displayNameProperty, ICollection subItems, TCreateItemBox createItemBox)
        {
            TreeDynamicNodeVM newNode = new TreeDynamicNodeVM(this, item, displayNameProperty, subItems, createItemBox);
            this.treeBase.Add(newNode);
            return newNode;
        }
    }
}
