/*
 * Edits the main window's context-menu commands through a sorted, filtered view. Commands is not a
 * copy: it reads Parent.ContextMenuCommands on each access, so adds and removes change the
 * parent's list directly. The view sorts by Level, then DisplayName. It filters by path item ID
 * and by testing a sample pathname against each command's Condition pattern. Changing either
 * filter property refreshes the view at once.
 */
namespace Lobster.MPCV.VM {
    using System.Windows.Data;

    internal class CommandConfigWindowVM : Lobster.MVVM.WindowVM {
        public MainWindowVM Parent { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<UICommandVM> Commands {
            get {
                return Parent.ContextMenuCommands;
            }
        }
        public System.ComponentModel.ICollectionView FilteredCommands { get; private set; }
        private System.Windows.Data.CollectionViewSource commandsViewSource;

        private UICommandVM selectedCommand = null;
        public UICommandVM SelectedCommand {
            get {
                return selectedCommand;
            }

            set {
                if (selectedCommand != value) {
                    selectedCommand = value;
                    OnPropertyChanged("SelectedCommand");
                }
            }
        }

        private string filterPathItemID = null;
        public string FilterPathItemID {
            get {
                return filterPathItemID;
            }

            set {
                if(filterPathItemID != value) {
                    filterPathItemID = value;
                    // Refresh reruns commandsViewSource_Filter for every command, so the list
                    // reflects the new filter immediately.
                    commandsViewSource.View.Refresh();
                    OnPropertyChanged("FilterPathItemID");
                }
            }
        }

        private string filterPathname = null;
        public string FilterPathname {
            get {
                return filterPathname;
            }

            set {
                if (filterPathname != value) {
                    filterPathname = value;
                    commandsViewSource.View.Refresh();
                    OnPropertyChanged("FilterPathname");
                }
            }
        }

        public System.Collections.Generic.IList<string> AllPathItemIDs { get; private set; }

        public CommandConfigWindowVM(MainWindowVM _parent) : base("Command Configuration") {
            Parent = _parent;
            MVVMServices = Parent.MVVMServices;
            AllPathItemIDs = new System.Collections.Generic.List<string>();
            // The empty first entry lets the user clear the ID filter, since the filter treats an
            // empty ID as no filter.
            AllPathItemIDs.Add("");
            foreach(Lobster.FolderBrowser.IPathItemModel p in MainWindowVM.Get().FolderBrowserGlobalConfiguration.PathItems) {
                AllPathItemIDs.Add(p.NameID);
            }

            AddCommand = new Lobster.MVVM.DelegateCommand(
                o => {
                    UICommandVM uci = new UICommandVM(UICommandType.ContextMenu);
                    uci.DisplayName = "Unnamed";
                    Commands.Add(uci);
                    // Selecting the new command right away opens it for editing under its
                    // placeholder name.
                    SelectedCommand = uci;
                });

            RemoveCommand = new Lobster.MVVM.DelegateCommand(
                o => {
                    if (null != SelectedCommand) {
                        Commands.Remove(SelectedCommand);
                    }
                 },
                o => {
                    // Disables Remove when no command is selected.
                    return null != SelectedCommand;
                });

            ApplyFilter = new Lobster.MVVM.DelegateCommand(
                o => {
                    // A collection view does not re-filter or re-sort when properties of its items
                    // change, so edits to a command's targets, condition or name show in the list
                    // only after this refresh.
                    commandsViewSource.View.Refresh();
                });

            commandsViewSource = new CollectionViewSource();
            // Commands reads Parent, which is why the view is built after Parent is assigned.
            commandsViewSource.Source = Commands;
            commandsViewSource.Filter += commandsViewSource_Filter;
            commandsViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("Level", System.ComponentModel.ListSortDirection.Ascending));
            commandsViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("DisplayName", System.ComponentModel.ListSortDirection.Ascending));
            FilteredCommands = commandsViewSource.View;
        }

        void commandsViewSource_Filter(object sender, System.Windows.Data.FilterEventArgs e) {
            bool bAccept = true;
            UICommandVM cmd = e.Item as UICommandVM;

            if (null != cmd) {
                // Check matching PathItemID if filter is set
                if (false == System.String.IsNullOrEmpty(FilterPathItemID)) {
                    // A command passes only if it lists the chosen ID among its CommandTargetIDs.
                    bAccept = cmd.CommandTargetIDs.Contains(FilterPathItemID);
                }
                // Check regex match
                if(bAccept && false == System.String.IsNullOrEmpty(FilterPathname)) 
                    try {
                        // The sample pathname is the input and the command's Condition is the
                        // pattern, e.g. pathname "C:\a.txt" with Condition "\.txt$" is accepted. A
                        // null or empty Condition accepts any pathname. An invalid pattern leaves
                        // the result of the ID check in place.
                        bAccept = System.Text.RegularExpressions.Regex.IsMatch(FilterPathname ?? "", cmd.Condition ?? "");
                    } catch (System.ArgumentException) {
                        // Invalid condition pattern, keep the previous result
                    }
            }

            // Items that are not UICommandVM are always accepted.
            e.Accepted = bAccept;
        }

        public System.Windows.Input.ICommand AddCommand { get; private set; }
        public System.Windows.Input.ICommand RemoveCommand { get; private set; }
        public System.Windows.Input.ICommand ApplyFilter { get; private set; }
    }
}
