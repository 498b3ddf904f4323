/*
 * Holds one tab's grid of rows of folder browsers and its toolbar. Each row's Items collection
 * feeds a joiner, so FolderBrowserInfo is one flat read-only list of every browser in every row,
 * each wrapped in a FolderBrowserInfoVM tied to this grid. Toolbar commands go through a filtered
 * view that is rebuilt whenever the list or any command in it changes, and the grid's shared
 * TokenReplacer is handed to the commands that stay visible. OnLoaded forwards loading to every
 * browser wrapper before the first toolbar refresh. CloseTab only raises RequestClose, so the
 * container has to do the closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Serialization;

using Lobster.Components.Collections.Joiner;
using Lobster.MPCV.Util;
using Lobster.MVVM;

namespace Lobster.MPCV.VM
{
    public class FolderBrowserGridVM : UIElementVM
    {
        public FolderBrowserGridVM() : this("Loaded Tab") { }

        public FolderBrowserGridVM(string tabName) : base(tabName)
        {
            // The joiner calls this factory for each browser it takes in from a row, so every
            // entry of FolderBrowserInfo can be cast to FolderBrowserInfoVM, as OnLoaded does.
            folderBrowserJoiner.CreateItemBox = delegate(FolderBrowserVM item)
            {
                return new FolderBrowserInfoVM(this, item);
            };

            // Subscribed before any row exists, so rows added through AddRow or by the XML
            // serializer filling FolderSets both get their Items joined.
            folderSets.CollectionChanged += folderSets_CollectionChanged;

            CloseTab = new DelegateCommand(
                delegate(object o)
                {
                    OnRequestClose();
                    // Close must be called by the container
                }
                ,
                delegate(object o)
                {
                    // This predicate is what disables CloseTab on the "+" tab.
                    return DisplayName != "+";
                }
            );

            toolbarCommands = new ObservableCollection<UICommandVM>();

            toolbarViewSource = new CollectionViewSource();
            toolbarViewSource.Source = toolbarCommands;

            // Commands with empty Command text stay in ToolbarCommands but are kept out of
            // EnabledToolbarCommands.
            toolbarViewSource.Filter += delegate(object sender, FilterEventArgs e)
            {
                UICommandVM command = (UICommandVM)e.Item;
                e.Accepted = command.Command.Length > 0;
            };

            toolbarCommands.CollectionChanged += delegate(object o, NotifyCollectionChangedEventArgs e)
            {
                // The view is refreshed before the handlers are moved, so a later property change
                // only triggers a refresh for commands still in the list.
                UpdateToolbar();
                // Removed commands no longer refresh the toolbar.
                if (e.OldItems != null)
                {
                    foreach (UICommandVM command in e.OldItems)
                        command.PropertyChanged -= toolbarCommand_PropertyChanged;
                }
                if (e.NewItems != null)
                {
                    // Refresh the state of the toolbar when any item in the toolbar changes
                    foreach (var item in e.NewItems)
                    {
                        UICommandVM command = (UICommandVM)item;
                        command.PropertyChanged += toolbarCommand_PropertyChanged;
                    }
                }
            };

            // endEditing already starts false, so this raises no change notification.
            EndEditing = false;

            // One replacer bound to this grid is shared by all visible toolbar commands;
            // UpdateToolbar assigns it.
            TokenReplacer = new CommandTokenReplacer(this);
        }

        void toolbarCommand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateToolbar();
        }

        #region Initialization

        /// <summary>
        /// The set is added before InitNew runs, so its Items is already registered with the joiner
        /// while InitNew works on it.
        /// </summary>
        public FolderBrowserSetVM AddRow()
        {
            FolderBrowserSetVM item = new FolderBrowserSetVM();
            folderSets.Add(item);
            item.InitNew();
            return item;
        }

        /// <summary>
        /// The property is getter-only, so XmlSerializer fills the existing collection through Add,
        /// and folderSets_CollectionChanged sees each loaded row.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(FolderBrowserSetVM))]
        public ObservableCollection<FolderBrowserSetVM> FolderSets
        {
            get { return folderSets; }
        }

        private ObservableCollection<FolderBrowserSetVM> folderSets = new ObservableCollection<FolderBrowserSetVM>();

        #region Deserialize and canonicalize the folderSets

        [XmlIgnore]
        private ObservableCollectionJoiner<FolderBrowserVM> folderBrowserJoiner = new ObservableCollectionJoiner<FolderBrowserVM>();

        /// <summary>
        /// Keeps the joiner's sources in step with folderSets: removed rows drop their Items and
        /// added rows append theirs, so a Replace does both.
        /// </summary>
        void folderSets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    FolderBrowserSetVM set = (FolderBrowserSetVM)item;
                    folderBrowserJoiner.Collections.Remove(set.Items);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    FolderBrowserSetVM set = (FolderBrowserSetVM)item;
                    folderBrowserJoiner.Collections.Add(set.Items);
                }
            }
        }

        /// <summary>
        /// A new tab starts with two rows.
        /// </summary>
        public void InitNew()
        {
            for (int i = 0; i < 2; i++)
            {
                AddRow();
            }
        }

        #endregion

        #endregion

        #region View State and Events

        [XmlIgnore]
        public ICommand CloseTab { get; private set; }

        /// <summary>
        /// Commands that leave the view on the refresh were cleared in the first loop and are not
        /// reached by the second, so they end up with no replacer.
        /// </summary>
        private void UpdateToolbar()
        {
            // Clear the source replacer
            foreach (var item in EnabledToolbarCommands)
            {
                var cmd = (UICommandVM)item;
                cmd.TokenReplacer = null;
            }

            // Refresh the command cache as the enabled flags may be disabled
            // by the tab name sync token replacer
            toolbarViewSource.View.Refresh();

            // Now update any commands that should change because the folder browsers might 
            // have changed
            foreach (var item in EnabledToolbarCommands)
            {
                var cmd = (UICommandVM)item;
                cmd.TokenReplacer = TokenReplacer;
            }
        }

        [XmlIgnore]
        public CommandTokenReplacer TokenReplacer { get; private set; }

        [XmlIgnore]
        public ReadOnlyObservableCollection<ItemBox<FolderBrowserVM>> FolderBrowserInfo
        {
            get { return folderBrowserJoiner.JoinedCollection; }
        }

        public event EventHandler RequestClose;

        private void OnRequestClose()
        {
            var handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every browser is loaded before the toolbar refresh, so the replacer sees loaded browsers
        /// when commands are re-evaluated.
        /// </summary>
        internal void OnLoaded()
        {
            foreach (var item in FolderBrowserInfo)
            {
                ((FolderBrowserInfoVM)item).OnLoaded();
            }

            UpdateToolbar();
        }

        public ObservableCollection<UICommandVM> ToolbarCommands { get { return toolbarCommands; } }
        /// <summary>
        /// The filtered view; bind the toolbar here rather than to ToolbarCommands so commands with
        /// empty Command text stay hidden.
        /// </summary>
        public System.ComponentModel.ICollectionView EnabledToolbarCommands { get { return toolbarViewSource.View; } }

        ObservableCollection<UICommandVM> toolbarCommands;

        [XmlIgnore]
        CollectionViewSource toolbarViewSource;

        /// <summary>
        /// True only when there are no rows; rows holding no browsers still count.
        /// </summary>
        public bool IsEmpty()
        {
            return FolderSets.Count() == 0;
        }

        private bool endEditing;

        [XmlIgnore]
        public bool EndEditing
        {
            get { return endEditing; }
            set
            {
                if (value != endEditing)
                {
                    endEditing = value;
                    OnPropertyChanged("EndEditing");
                }
            }
        }

        #endregion
    }
}
