/*
 * View model for one folder browser pane built around a PathModelBridge. Bridge property changes
 * are mirrored into CurrentPath or forwarded as notifications, and the bridge's Items collection
 * is joined into Items as PathItemVM wrappers, with the joiner's source swapped whenever the
 * bridge reports new Items. Setting CurrentPath navigates when the bridge accepts the path; any
 * other text is raised as EnterCommand, whose default handler starts it through the shell in the
 * current folder. Changing the selection rebuilds the context menu from the main window's commands
 * that target the selected item and whose tokens resolve. InitNew for a new pane, or OnLoaded for
 * a deserialized one, sets up configurations and then enables the bridge.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel.Design;
using System.Windows.Media;
using System.Windows.Controls;

using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Xml.Serialization;

using Lobster.Components.Collections.Joiner;
using Lobster.FolderBrowser;
using Lobster.MVVM;
using Lobster.MPCV.Util;

namespace Lobster.MPCV.VM
{
    public class FolderBrowserVM : UIElementVM
    {
        private PathModelBridge pathModel;
        /// <summary>
        /// Holds at most one source, the bridge's current Items, with each IPathItemModel boxed in
        /// a PathItemVM.
        /// </summary>
        private ReadOnlyObservableCollectionJoiner<IPathItemModel, PathItemVM> contentsJoiner;
        private string currentPath;
        private Color displayNameBgColor;
        private bool syncCurrentSelection;
        private int syncIndex;
        private PathItemVM selection;
        private string updateScriptPath;
        private FolderBrowserConfigurationVM currentConfiguration;
        private ObservableCollection<UICommandVM> contextMenu;
        private CollectionViewSource contextMenuViewSource;

        public FolderBrowserVM()
          : base("")
        {
            pathModel = new PathModelBridge();

            contentsJoiner = new ReadOnlyObservableCollectionJoiner<IPathItemModel, PathItemVM>();
            contentsJoiner.CreateItemBox = delegate(IPathItemModel item)
            {
                return new PathItemVM(item);
            };

            // A bridge CurrentPath change goes through the CurrentPath setter, which does nothing
            // for an equal value, so the echo from a navigation started here does not loop back.
            PathModel.PropertyChanged += delegate(object o, PropertyChangedEventArgs a)
            {
                switch (a.PropertyName)
                {
                case "CurrentPath":
                    CurrentPath = PathModel.CurrentPath;
                    break;
                    // Forward properties to the gui
                case "BasePath":
                case "UpdateScriptPath":
                case "Enabled":
                    OnPropertyChanged(a.PropertyName);
                    break;
                // The bridge has replaced its collection object, so the sources are cleared before
                // adding the new one; appending would show the old items too.
                case "Items":
                    contentsJoiner.Collections.Clear();
                    contentsJoiner.Collections.Add(pathModel.Items);
                    break;
                case "Configuration":
                    UpdateCurrentConfiguration();
                    break;
                }
            };

            // Folders the bridge can open are navigated into; any other selected item runs the
            // first context menu entry through ExecuteBestCommand.
            Execute = new DelegateCommand(
                delegate(object o)
                {
                    PathItemVM SelectedItem = Selection;
                    if (null == SelectedItem)
                        return;

                    string pathName = SelectedItem.Pathname;
                    if (pathModel.CanNavigateTo(pathName))
                    {
                        CurrentPath = pathName;
                    }
                    else
                    {
                        ExecuteBestCommand();
                    }
                }
            );

            NavigateUp = new DelegateCommand(
                delegate(object o) { pathModel.NavigateUp(); },
                delegate(object o) { return pathModel.CanNavigateUp; }
            );

            // Sets the bridge directly; the bridge's CurrentPath notification then updates this
            // view model through the handler above.
            NavigateHome = new DelegateCommand(
                delegate(object o) { pathModel.CurrentPath = pathModel.BasePath; },
                delegate(object o) { return pathModel.CanNavigateToBase; }
            );

            displayNameBgColor = Colors.Blue;

            // Default EnterCommand handler: after trimming, the text before the first space is the
            // file name and the rest are the arguments, so "notepad a.txt" starts "notepad" with
            // "a.txt". The working directory is set only if the folder exists, and any failure to
            // start, such as an empty command, is swallowed.
            this.EnterCommand += delegate(EnterCommandEventArgs e)
            {
                try
                {
                    System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                    if (Directory.Exists(e.FolderPath))
                        psi.WorkingDirectory = e.FolderPath;

                    string command = e.Command.Trim();
                    string cmdArgs = "";
                    int argIdx = command.IndexOf(" ");
                    if (argIdx > 0)
                    {
                        cmdArgs = command.Substring(argIdx + 1);
                        command = command.Substring(0, argIdx);
                    }
                    psi.FileName = command;
                    psi.UseShellExecute = true;
                    psi.Arguments = cmdArgs;
                    // With UseShellExecute, Start can return null when no new process is created;
                    // when a process is returned, only its handle is disposed here.
                    System.Diagnostics.Process.Start(psi)?.Dispose();
                }
                catch (Exception)
                {
                }
            };

            // Both payload formats are the same: DoDrag offers a one-element path array under
            // "FileDrop", which is the shape CanDrop accepts.
            FileDrop = new DelegateCommand(DoDrop, CanDrop);
            FileDrag = new DelegateCommand(DoDrag);

            // Forwarded to ItemsChanged subscribers; DoDropWaiter listens on the bridge's event
            // directly instead.
            pathModel.ItemsChanged += new Action(OnItemsChanged);
        }

        public event Action<EnterCommandEventArgs> EnterCommand;

        /// <summary>
        /// Captures the current folder, and the selection's path when there is one; SelectedItem
        /// stays null without a selection.
        /// </summary>
        private void OnEnterCommand(string s)
        {
            var handler = EnterCommand;
            var e = new EnterCommandEventArgs();
            e.Command = s;
            e.FolderPath = CurrentPath;
            if (Selection != null)
                e.SelectedItem = Selection.Pathname;
            if (handler != null)
            {
                handler(e);
            }
        }

        public class EnterCommandEventArgs : EventArgs
        {
            public string FolderPath { get; set; }
            public string SelectedItem { get; set; }
            public string Command { get; set; }
        };

        public event Action ItemsChanged;

        private void OnItemsChanged()
        {
            var handler = ItemsChanged;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// For a new pane: builds and initializes the two default configurations, then attaches the
        /// global configuration and enables the bridge. Until Enabled is set, CurrentPath
        /// assignments are stored without the CanNavigateTo check.
        /// </summary>
        public void InitNew()
        {
            InitConfigurations();
            foreach (FolderBrowserConfigurationVM item in Configurations)
            {
                item.InitNew();
            }

            PathModel.GlobalConfiguration = MainWindowVM.Get().FolderBrowserGlobalConfiguration;
            PathModel.Enabled = true;
        }

        /// <summary>
        /// For a deserialized pane: Configurations came from the XML, so they are pushed into the
        /// bridge and matched back to the bridge's active configuration before the bridge is
        /// enabled.
        /// </summary>
        public virtual void OnLoaded()
        {
            foreach (FolderBrowserConfigurationVM item in Configurations)
            {
                item.OnLoaded();
            }
            UpdateBridgeConfiguration();
            UpdateCurrentConfiguration();

            PathModel.GlobalConfiguration = MainWindowVM.Get().FolderBrowserGlobalConfiguration;
            PathModel.Enabled = true;
        }

        protected internal PathModelBridge PathModel
        {
            get { return pathModel; }
        }

        [XmlIgnore]
        public ReadOnlyObservableCollection<PathItemVM> Items
        {
            get
            {
                return contentsJoiner.JoinedCollection;
            }
        }

        /// <summary>
        /// Linear search by display name that returns the first match, or null if none matches.
        /// </summary>
        public PathItemVM FindItem(string displayName)
        {
            foreach (PathItemVM item in Items)
            {
                if (item.DisplayName == displayName)
                    return item;
            }
            return null;
        }

        // Commands are sole interface to outside world
        [XmlIgnore]
        public ICommand Execute { get; private set; }
        [XmlIgnore]
        public ICommand NavigateUp { get; private set; }
        [XmlIgnore]
        public ICommand NavigateHome { get; private set; }

        /// <summary>
        /// While the bridge is enabled, the new value must pass SetCurrentPath; while it is
        /// disabled, the value is stored and pushed to the bridge unchecked.
        /// </summary>
        public string CurrentPath
        {
            get { return currentPath; }
            set 
            {
                if (currentPath != value)
                {
                    if (PathModel.Enabled)
                    {
                        SetCurrentPath(value);
                    }
                    else
                    {
                        currentPath = value;
                        PathModel.CurrentPath = value;
                        OnPropertyChanged("CurrentPath");
                    }
                }
            }
        }

        /// <summary>
        /// If the bridge cannot open the path, or the check throws, the text is raised as
        /// EnterCommand. The field is then restored from the bridge's path without a notification,
        /// so typing "notepad" runs it and leaves the folder unchanged.
        /// </summary>
        private void SetCurrentPath(string newPath)
        {
            try
            {
                if (pathModel.CanNavigateTo(newPath))
                {
                    currentPath = newPath;
                    pathModel.CurrentPath = newPath;
                    OnPropertyChanged("CurrentPath");
                    return;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                OnEnterCommand(newPath);
            }
            catch (Exception)
            {
            }

            currentPath = pathModel.CurrentPath;
        }

        /// <summary>
        /// Stored only in the bridge; its change notification reaches the view through the
        /// forwarding handler.
        /// </summary>
        public string BasePath
        {
            get { return pathModel.BasePath; }
            set { pathModel.BasePath = value; }
        }

        /// <summary>
        /// Not persisted; InitNew and OnLoaded switch it on.
        /// </summary>
        [XmlIgnore]
        public bool Enabled
        {
            get { return pathModel.Enabled; }
            set { pathModel.Enabled = value; }
        }

        public Color DisplayNameBgColor
        {
            get { return displayNameBgColor; }
            set
            {
                if (value != displayNameBgColor)
                {
                    displayNameBgColor = value;
                    OnPropertyChanged("DisplayNameBgColor");
                }
            }
        }

        public bool SyncCurrentSelection
        {
            get { return syncCurrentSelection; }
            set
            {
                if (value != syncCurrentSelection)
                {
                    syncCurrentSelection = value;
                    OnPropertyChanged("SyncCurrentSelection");
                }
            }
        }

        public int SyncIndex
        {
            get { return syncIndex; }
            set
            {
                if (syncIndex != value)
                {
                    syncIndex = value;
                    OnPropertyChanged("SyncIndex");
                }
            }
        }

        /// <summary>
        /// The context menu is rebuilt before Selection is announced, so anything reacting to
        /// Selection sees the matching ContextMenu.
        /// </summary>
        [XmlIgnore]
        public PathItemVM Selection
        {
            get
            {
                return selection;
            }
            set
            {
                if (value != selection)
                {
                    selection = value;
                    UpdateContextMenu();
                    OnPropertyChanged("Selection");
                }
            }
        }

        public string UpdateScriptPath
        {
            get { return updateScriptPath; }
            set
            {
                if (updateScriptPath != value)
                {
                    updateScriptPath = value;
                    OnPropertyChanged("UpdateScriptPath");
                }
            }
        }

        [XmlIgnore]
        public ICommand FileDrop { get; private set; }
        [XmlIgnore]
        public ICommand FileDrag { get; private set; }

        /// <summary>
        /// Accepts exactly one path whose containing folder the bridge can open; for "C:\a\b.txt"
        /// that folder is "C:\a".
        /// </summary>
        private bool CanDrop(object o)
        {
            var strings = o as string[];
            if (strings == null)
                return false;

            if (strings.Length != 1)
                return false;

            var dirName = Path.GetDirectoryName(strings[0]);

            return PathModel.CanNavigateTo(dirName);
        }

        /// <summary>
        /// One-shot listener that hooks the bridge before navigation starts, selects the dropped
        /// file on the bridge's next ItemsChanged, then unhooks; the subscription alone keeps it
        /// alive.
        /// </summary>
        class DoDropWaiter
        {
            private string filename;
            private FolderBrowserVM owner;
            private PathModelBridge source;

            public DoDropWaiter(FolderBrowserVM owner, string filename)
            {
                this.owner = owner;
                this.filename = filename;

                source = owner.PathModel;
                source.ItemsChanged += source_ItemsChanged;
            }

            void source_ItemsChanged()
            {
                source.ItemsChanged -= source_ItemsChanged;
                owner.Selection = owner.FindItem(filename);
            }
        }

        private void DoDrop(object o)
        {
            if (!CanDrop(o))
                return;

            var strings = o as string[];

            var dirName = Path.GetDirectoryName(strings[0]);
            var fileName = Path.GetFileName(strings[0]);

            // The check is an exact string comparison; any other folder is navigated to, and the
            // file is selected once the new items arrive.
            if (CurrentPath != dirName)
            {
                new DoDropWaiter(this, fileName);
                CurrentPath = dirName;
            }
            else
            {
                Selection = FindItem(fileName);
            }
        }

        private void DoDrag(object o)
        {
            var itemVM = Selection;
            if (itemVM == null)
                return;

            // The payload matches what CanDrop expects, with a Link effect; o has to be the
            // element the drag starts from.
            var data = new DataObject("FileDrop", new string[] { itemVM.Pathname });
            DragDrop.DoDragDrop(o as DependencyObject, data, DragDropEffects.Link);
        }

        [XmlIgnore]
        public FolderBrowserConfigurationVM CurrentConfiguration
        {
            get
            {
                return currentConfiguration;
            }
            set
            {
                if (currentConfiguration != value)
                {
                    currentConfiguration = value;
                    OnPropertyChanged("CurrentConfiguration");
                }
            }
        }

        /// <summary>
        /// Public and settable so XML deserialization can supply it; InitConfigurations replaces it
        /// with the defaults.
        /// </summary>
        public List<FolderBrowserConfigurationVM> Configurations { get; set; }

        /// <summary>
        /// Creates two entries, folder model first and drive model second, then registers them with
        /// the bridge and picks the current one.
        /// </summary>
        private void InitConfigurations()
        {
            Configurations = new List<FolderBrowserConfigurationVM>();

            FolderBrowserConfigurationVM item = new FolderBrowserConfigurationVM();
            item.DisplayName = "Folder Configuration";
            item.TemplateName = "BROWSER_CONFIGURATION_FOLDERMODEL";
            item.ImplementationConfiguration = new FolderModelConfiguration();
            Configurations.Add(item);

            item = new FolderBrowserConfigurationVM();
            item.DisplayName = "Drive Configuration";
            item.TemplateName = "BROWSER_CONFIGURATION_DRIVEMODEL";
            item.ImplementationConfiguration = new DriveListModelConfiguration();
            Configurations.Add(item);

            UpdateBridgeConfiguration();
            UpdateCurrentConfiguration();
        }

        /// <summary>
        /// Rebuilds the bridge's list from scratch in the same order, skipping entries that have no
        /// implementation configuration.
        /// </summary>
        internal void UpdateBridgeConfiguration()
        {
            PathModel.ModelConfigurations.Clear();
            foreach (FolderBrowserConfigurationVM item in Configurations)
            {
                if (item.ImplementationConfiguration != null)
                {
                    PathModel.ModelConfigurations.Add(item.ImplementationConfiguration);
                }
            }
        }

        /// <summary>
        /// Matches by reference against the bridge's active configuration. If several entries
        /// match, the last one wins; if none matches, CurrentConfiguration keeps its previous
        /// value.
        /// </summary>
        internal void UpdateCurrentConfiguration()
        {
            foreach (FolderBrowserConfigurationVM item in Configurations)
            {
                if (item.ImplementationConfiguration == pathModel.Configuration)
                {
                    CurrentConfiguration = item;
                }
            }
        }

        #region Context Menu

        [XmlIgnore]
        public ICollectionView ContextMenu { get; private set; }

        /// <summary>
        /// The view is created on the first call, sorted by Level then DisplayName, and ContextMenu
        /// is null until then. ExecuteBestCommand calls this first for that reason.
        /// </summary>
        private void UpdateContextMenu()
        {
            if (null == contextMenu)
            {
                contextMenu = new ObservableCollection<UICommandVM>();
                CollectionViewSource cvs = new CollectionViewSource();
                cvs.Source = contextMenu;
                cvs.SortDescriptions.Add(new SortDescription("Level", ListSortDirection.Ascending));
                cvs.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                contextMenuViewSource = cvs;
                ContextMenu = cvs.View;
                OnPropertyChanged("ContextMenu");
            }

            // Cleared on every call, so the menu ends up empty when there is no selection or the
            // item has no model.
            contextMenu.Clear();

            if (null == Selection)
                return;

            var itemModel = Selection.Model;
            if (null == itemModel)
                return;

            // A fresh replacer for each rebuild: "sel" is the selected path and "path" is the
            // current folder, both keyed by the item's NameID.
            CommandTokenReplacer tokenReplacer = new CommandTokenReplacer();
            tokenReplacer.AddVar("sel", Selection.Model.NameID, Selection.Pathname);
            tokenReplacer.AddVar("path", Selection.Model.NameID, PathModel.CurrentPath);

            SortedDictionary<int, bool> levelCount = new SortedDictionary<int, bool>();

            foreach (UICommandVM item in MainWindowVM.Get().ContextMenuCommands)
            {
                if (item.CommandTargetIDs.Contains(Selection.Model.NameID))
                {
                    // The replacer is set on the clone, which leaves the main window's command
                    // objects as they were.
                    var commandVM = (UICommandVM)item.Clone();

                    // UpdateContextMenu has to run a complete replacement cycle because it has
                    // to predict which menu items should exist, based on variable replacement

                    commandVM.TokenReplacer = tokenReplacer;
                    string command = commandVM.Command;
                    // Only entries whose tokens all resolve are shown; the local copy of the text
                    // is used, so the entry's own Command stays unchanged.
                    if (tokenReplacer.ReplaceVars(ref command, commandVM))
                    {
                        contextMenu.Add(commandVM);
                        levelCount[commandVM.Level] = true;
                    }
                }
            }

            // levelCount iterates in ascending key order, and each change of level adds a "---"
            // entry at the new level. Levels {1, 3, 5} give separators at 3 and 5. A level of 0
            // counts as no previous level, so {0, 2} gives no separator.
            int lastLevel = 0;
            foreach (var item in levelCount)
            {
                if ((lastLevel != 0) && (lastLevel != item.Key))
                {
                    var separator = new UICommandVM(UICommandType.ContextMenu);
                    separator.DisplayName = "---";
                    separator.Level = item.Key;
                    contextMenu.Add(separator);
                }
                lastLevel = item.Key;
            }
        }

        /// <summary>
        /// The first item in the sorted view comes from the lowest level, which never gets a
        /// separator, so a real command runs. If the menu is empty, nothing happens.
        /// </summary>
        private void ExecuteBestCommand()
        {
            // Execute the first relevant command if the primary command
            // is disabled
            UpdateContextMenu();
            if (ContextMenu.MoveCurrentToFirst())
            {
                var command = ContextMenu.CurrentItem as UICommandVM;
                if (command != null)
                {
                    command.Execute.Execute(null);
                }
            }
        }

        #endregion
    }
}
