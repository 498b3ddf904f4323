/*
 * Base tree node shared by leaves and by static and dynamic nodes: it wraps an item, works out the
 * text to show and keeps the selected flag, telling its Manager of every selection change.
 * Selection searches and updates recurse through SubItems, which subclasses fill in, and each
 * child there is expected to be a TreeNodeVM.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

using Lobster.Components;


namespace Lobster.MVVM.VM.TreeVM
    {
    //
    // Klasa bazowa węzłów w drzewie modułów
    //
    class TreeNodeVM : Lobster.Components.ChangeNotifyingObject, ITreeNodeVM
        {
        public TreeNodeVM(Manager manager, object item, string displayNameProperty)
            {
            this.Manager = manager;

            DefaultDisplayName = manager.DefaultDisplayName;

            Item = item;
            // The string is either the name of a public property of item, read by reflection on
            // every DisplayName get, or, when item is null or has no such property, the fixed name
            // itself; for example a null item with "Modules" shows Modules.
            if (item != null && (null != item.GetType().GetProperty(displayNameProperty)))
                {
                INotifyPropertyChanged npc = item as INotifyPropertyChanged;
                if (npc != null)
                    {
                    // Forwards only changes of the named property, so bound views refresh
                    // DisplayName when the item's name changes.
                    npc.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
                    {
                        if (e.PropertyName == displayNameProperty)
                            OnPropertyChanged("DisplayName");
                    };
                    }
                DisplayNameProperty = displayNameProperty;
                }
            else
                {
                DisplayName = displayNameProperty;
                }
            }

        public string DisplayNameProperty { get; private set; }
        public object Item { get; private set; }
        string displayName;
        public string DisplayName
            {
            get
                {
                string name;
                if (!String.IsNullOrWhiteSpace(DisplayNameProperty))
                    {
                    object nameItem = Item.GetType().GetProperty(DisplayNameProperty).GetValue(Item, null);
                    name = nameItem as string;
                    }
                else
                    name = displayName;
                // A non-string property value, or a blank or null one, falls back to
                // DefaultDisplayName.
                if (String.IsNullOrWhiteSpace(name))
                    name = DefaultDisplayName;
                return name;
                }
            set
                {
                displayName = value;
                }
            }
        public string DefaultDisplayName { get; set; }
        public string TemplateName { get; set; }

        public Manager Manager { get; set; }

        bool isSelected;
        public bool IsSelected
            {
            get
                {
                return isSelected;
                }
            set
                {
                if (isSelected != value)
                    {
                    isSelected = value;
                    // The Manager is told before IsSelected listeners are notified.
                    Manager.OnSelectionChanged();
                    OnPropertyChanged("IsSelected");
                    }
                }
            }
        /// <summary>
        /// Depth-first, this node before its children: returns the first selected node found, or
        /// null when nothing in this subtree is selected.
        /// </summary>
        internal ITreeNodeVM FindSelectedItem()
            {
            if (IsSelected)
                return this;

            if (SubItems != null)
                {
                foreach (var item in SubItems)
                    {
                    TreeNodeVM node = item as TreeNodeVM;
                    var selected = node.FindSelectedItem();

                    if (selected != null)
                        return selected;
                    }
                }
            return null;
            }
        /// <summary>
        /// Selects the node that is the same object as item and clears every other node in the
        /// subtree; each node whose flag changes notifies the Manager.
        /// </summary>
        internal void SelectItem(ITreeNodeVM item)
            {
            IsSelected = this == item;
            if (SubItems != null)
                {
                foreach (var subItem in SubItems)
                    {
                    TreeNodeVM node = subItem as TreeNodeVM;
                    node.SelectItem(item);
                    }
                }
            }

        //
        // Podrzędne elementy drzewa
        //
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ITreeNodeVM> SubItems { get; protected set; }
        }
    }
