/*
 * Presents one path model to callers while delegating to an inner model that is swapped when
 * navigation needs a different kind. PathModelSelector picks a creator for the target path.
 * SwitchImplementation then disables and unhooks the old model, creates and enables the new one,
 * and adopts its Items and CurrentPath, raising PropertyChanged for what changed. Navigation works
 * only while Enabled and only inside BasePath. Bookmarks from GlobalConfiguration are reapplied to
 * the items after every item change and whenever bookmarks change. A property change on the active
 * model's configuration rebuilds the model for the current path.
 */
using System;
using System.Collections.ObjectModel;
using Lobster.Components;
using System.Collections.Specialized;
using System.Diagnostics;
using Lobster.FolderBrowser.Bookmarks;

namespace Lobster.FolderBrowser
{
    public class PathModelBridge : ChangeNotifyingObject, IPathModel
    {
        IPathModel          implementation;
        PathModelSelector   pathModelSelector           = new PathModelSelector();
        String              basePath                    = "";

        /// <summary>
        /// Shared empty list used as Items when no model is active or the active model has no
        /// items.
        /// </summary>
        static readonly ObservableCollection<IPathItemModel> emptyItems = new ObservableCollection<IPathItemModel>();
        static readonly ReadOnlyObservableCollection<IPathItemModel> emptyItems_ro = new ReadOnlyObservableCollection<IPathItemModel>(emptyItems);

        String  currentPath;
        bool    enabled;

        ReadOnlyObservableCollection<IPathItemModel>    items = emptyItems_ro;

        GlobalConfiguration globalConfiguration;

        public PathModelBridge()
        {
            // Set through the property so the BookmarksChanged handler is attached from the start.
            GlobalConfiguration = new GlobalConfiguration();
            ModelConfigurations = new ObservableCollection<IPathModelConfiguration>();
            ModelConfigurations.CollectionChanged += new NotifyCollectionChangedEventHandler(ModelConfigurations_CollectionChanged);
        }

        void SwitchImplementation(IPathModelCreator newModelCreator)
        {
            if (newModelCreator == null) return;

            if (null != implementation)
            {
                implementation.Enabled = false;
                implementation.ItemsChanged -= OnItemsChanged;
            }

            // Read before the swap, because Configuration comes from the old model; the later
            // comparison decides whether to raise PropertyChanged for it.
            IPathModelConfiguration prevConf = Configuration;

            implementation = newModelCreator.CreatePathModel();
            String prevPath = CurrentPath;
            // Set on the field directly, since the CurrentPath setter would check and switch
            // again.
            currentPath = implementation.CurrentPath;

            implementation.ItemsChanged += OnItemsChanged;

            try
            {
                // The new model takes the bridge's Enabled state. A failure to enable is only
                // traced, and the new model stays installed.
                implementation.Enabled = Enabled;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }

            if (Items != implementation.Items)
            {
                Items = implementation.Items ?? emptyItems_ro;
            }

            if (currentPath != prevPath) OnPropertyChanged("CurrentPath");
            if (prevConf != Configuration) OnPropertyChanged("Configuration");

            LoadBookmarks();
        }

        private void LoadBookmarks()
        {
            implementation.ItemsChanged += new Action(delegate()
                {
                    
                });
        }



        /// <summary>
        /// Does nothing if a model exists and the path is unchanged, unless bEnforce is true.
        /// Enabling, configuration changes and rollback all pass true. A null creator leaves the
        /// current model in place.
        /// </summary>
        void SwitchImplementation(String NewPath, Boolean bEnforce)
        {
            if (implementation != null && bEnforce == false && CurrentPath == NewPath) return;

            IPathModelCreator newModelCreator = pathModelSelector.SelectCreatorForNav(CurrentPath, NewPath, ModelConfigurations);

            SwitchImplementation(newModelCreator);
        }

        /// <summary>
        /// Case-insensitive prefix test that ends at a separator; with a base of "C:\Data",
        /// "c:\data\x" passes and "c:\database" does not.
        /// </summary>
        public Boolean ExtendsBasePath(String value)
        {
            return value.StartsWith(BasePath, StringComparison.InvariantCultureIgnoreCase)
                && (value.Length == BasePath.Length || BasePath.Length == 0 || System.IO.Path.EndsInDirectorySeparator(BasePath)
                    || System.IO.Path.EndsInDirectorySeparator(value.Substring(0, BasePath.Length + 1)));
        }

        public string BasePath
        {
            get { return basePath; }
            set
            {
                if (basePath == value) return;
                basePath = value ?? "";
                // A current path outside the new base, compared ignoring case, jumps to the base:
                // base "C:\Data" with current "D:\x" moves to "C:\Data".
                if (CurrentPath.ToLower().IndexOf(basePath.ToLower()) != 0)
                {
                    CurrentPath = basePath;
                }

                OnPropertyChanged("BasePath");
            }
        }

        /// <summary>
        /// True only when enabled, the path lies inside BasePath, and some creator accepts the step
        /// from the current path.
        /// </summary>
        public Boolean CanNavigateTo(String path)
        {
            if (!Enabled) return false;

            if (path      == null) return false;
            if (!ExtendsBasePath(path)) return false;

            IPathModelCreator pathModelCreator = pathModelSelector.SelectCreatorForNav(CurrentPath, path, ModelConfigurations);
            return null != pathModelCreator;
        }

        public Boolean CanNavigateToBase
        {
            get
            {
                if (!Enabled) return false;
                if (BasePath == null) return false;
                return !BasePath.Equals(CurrentPath, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public string CurrentPath
        {
            get { return currentPath ?? ""; }
            set {
                string prevPath = currentPath;

                try
                {

                    if (currentPath == value) return;

                    if (Enabled)
                    {
                        // While enabled, an unreachable path throws. The catch below then rebuilds
                        // the model for the previous path, so the bridge stays where it was.
                        if (!CanNavigateTo(value)) throw new ApplicationException("Must check before setting new path");

                        SwitchImplementation(value, false);
                    }
                    else
                    {
                        // While disabled, the path is only stored; enabling later builds the model
                        // for it.
                        currentPath = value;
                        OnPropertyChanged("CurrentPath");
                    }
                }
                catch (Exception)
                {
                    SwitchImplementation(prevPath, true);
                }
            }
        }

        public ReadOnlyObservableCollection<IPathItemModel> Items 
        {
            get { return items; }
            private set
            {
                if (value == items) return;
                items = value;
                OnPropertyChanged("Items");
            }
        }

        public Boolean CanNavigateUp
        {
            get
            {
                if (!Enabled) return false;

                if (!ExtendsBasePath(CurrentPath)) return false;
                // Going up stops at the base path.
                if ( BasePath.Equals(CurrentPath, StringComparison.InvariantCultureIgnoreCase)) return false;

                return null != pathModelSelector.SelectCreatorForNavUp(CurrentPath, ModelConfigurations);
            }
        }

        public void NavigateUp()
        {
            if (!Enabled) return;

            // Returns silently when disabled, but throws when enabled and going up is not
            // possible.
            if (!CanNavigateUp) throw new InvalidOperationException();

            IPathModelCreator newModelCreator = pathModelSelector.SelectCreatorForNavUp(CurrentPath, ModelConfigurations);

            SwitchImplementation(newModelCreator);
        }

        public ObservableCollection<IPathModelConfiguration> ModelConfigurations { get; set; }

        public IPathModelConfiguration Configuration
        {
            get { return implementation == null ? null : implementation.Configuration; }
        }

        void ModelConfigurations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only configurations added while the bridge is disabled get a handler; while enabled,
            // the check throws instead.
            if (Enabled) throw new InvalidOperationException("Configurations may not be added/removed while the PathModelBridge is active");

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    IPathModelConfiguration newConf = (IPathModelConfiguration)newItem;
                    newConf.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler((io, ie) =>
                    {
                        // Only a change to the active model's configuration triggers a rebuild;
                        // changes to other configurations take effect when they are next selected.
                        if (implementation != null && implementation.Configuration != null && implementation.Configuration == newConf)
                        {
                            SwitchImplementation(CurrentPath, true);
                        }
                    });
                }
            }
        }

        public Boolean Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    // Only turning on rebuilds the model, and it is forced so the model is
                    // recreated even if the path is unchanged.
                    if (value) SwitchImplementation(CurrentPath, true);
                    OnPropertyChanged("Enabled");
                }
            }
        }

        public event System.Action ItemsChanged;

        private void OnItemsChanged()
        {
            // Bookmarks are reapplied to every item before ItemsChanged is forwarded, so listeners
            // see up-to-date AccessibleBookmarks.
            var bmv = new Bookmarks.BookmarkApplier(GlobalConfiguration.Bookmarks);
            implementation.Accept(bmv);

            if (ItemsChanged != null) ItemsChanged();
        }

        public void Accept(IPathItemModelVisitor visitor)
        {
            foreach (IPathItemModel item in Items) item.Accept(visitor);
        }

        public GlobalConfiguration GlobalConfiguration
        {
            get { return globalConfiguration; }
            set
            {
                if (globalConfiguration != value)
                {
                    // Moves the handler from the old configuration's bookmarks to the new one's,
                    // so edits made through a replaced configuration no longer reach this bridge.
                    if (globalConfiguration != null) globalConfiguration.Bookmarks.BookmarksChanged -= Bookmarks_BookmarksChanged;
                    globalConfiguration = value;
                    if (globalConfiguration != null) globalConfiguration.Bookmarks.BookmarksChanged += Bookmarks_BookmarksChanged;
                    OnPropertyChanged("GlobalConfiguration");
                }
            }
        }

        void Bookmarks_BookmarksChanged()
        {
            // Reapplies bookmarks to the current items without raising ItemsChanged.
            if (implementation == null) return;

            var bmv = new Bookmarks.BookmarkApplier(GlobalConfiguration.Bookmarks);
            implementation.Accept(bmv);
        }
    }

}
