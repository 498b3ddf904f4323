/*
 * Backs the properties window for one tab's grid: a tree of General, Browsers and Tool Bar nodes
 * whose TemplateName selects the editor shown for the selected node, plus commands that add and
 * remove rows, browsers and toolbar items. Browser nodes follow GridVM.FolderBrowserInfo and each
 * browser's Configurations, and toolbar nodes follow ToolbarCommands, so edits to the grid show up
 * in the tree. While the window is open every browser in the grid is disabled, including browsers
 * added here. Closed re-enables them and drops the title subscription. Browser and toolbar
 * commands act on the tree node currently selected.
 */
namespace Lobster.MPCV.VM {
    public class FolderBrowserGridPropertiesWindowVM : Lobster.MVVM.WindowVM {
        private FolderBrowserGridVM gridVM;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FolderBrowserGridVM GridVM {
            get {
                return gridVM;
            }
        }

        public Lobster.MVVM.VM.TreeVM.Manager TreeManager { get; private set; }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Lobster.MVVM.VM.TreeVM.ITreeNodeVM> PseudoPropertyTreeBase { get; private set; }

        public FolderBrowserGridPropertiesWindowVM(FolderBrowserGridVM _parent) : base("Tab Properties") {
            gridVM = _parent;

            // Add Command
            AddRow = new Lobster.MVVM.DelegateCommand(
                o => {
                _AddRow();
                });

            // Remove Command
            RemoveRow = new Lobster.MVVM.DelegateCommand(
                o => {
                _RemoveRow();
                },
                o => {
                // Row removal needs at least two rows, so the grid always keeps one.
                return (GridVM.FolderSets.Count > 1);
                });

            AddBrowser = new Lobster.MVVM.DelegateCommand(
                o => {
                _AddBrowser();
                });

            RemoveBrowser = new Lobster.MVVM.DelegateCommand(
                o => {
                _RemoveBrowser();
                },
                o => {
                return _CanRemoveBrowser();
                });

            AddToolbarItem = new Lobster.MVVM.DelegateCommand(
                o => {
                _AddToolbarItem();
                });

            RemoveToolbarItem = new Lobster.MVVM.DelegateCommand(
                o => {
                _RemoveToolbarItem();
                },
                o => {
                // Disabled when there is no toolbar item to remove.
                return GridVM.ToolbarCommands.Count > 0;
                });

            TreeManager = new Lobster.MVVM.VM.TreeVM.Manager();
            PseudoPropertyTreeBase = TreeManager.TreeBase;
            Lobster.MVVM.VM.TreeVM.ITreeLeafVM gParent = TreeManager.AddLeaf(this, "General");
            gParent.TemplateName = "GENERAL";
            // Starts with General selected so an editor is shown when the window opens.
            gParent.IsSelected = true;
            TreeManager.AddDynamicNode(this, "Browsers", GridVM.FolderBrowserInfo,
                (parent, item) => {
                Lobster.MVVM.VM.TreeVM.ITreeDynamicNode pParent =
                    parent.CreateDynamicNode(item, "DisplayName", ((Lobster.Components.Collections.Joiner.ItemBox<FolderBrowserVM>)item).Item.Configurations,
                    (node, pItem) => {
                    FolderBrowserConfigurationVM cur = (FolderBrowserConfigurationVM)pItem;
                    Lobster.MVVM.VM.TreeVM.ITreeLeafVM pLeaf = node.CreateLeaf(pItem, cur.DisplayName);
                    pLeaf.TemplateName = cur.TemplateName;
                    return pLeaf;
                });
                pParent.TemplateName = "BROWSER";
                return pParent;
            }).TemplateName = "BROWSERS";

            TreeManager.AddDynamicNode(this, "Tool Bar", GridVM.ToolbarCommands,
                (parent, item) => {
                Lobster.MVVM.VM.TreeVM.ITreeLeafVM pLeaf = parent.CreateLeaf(item, "DisplayName");
                pLeaf.TemplateName = "TOOLBARITEM";
                return pLeaf;
            }).TemplateName = "TOOLBAR";

            // The window title follows tab renames while the window is open; Closed unsubscribes.
            gridVMPropertyChanged = (o, e) => {
                switch(e.PropertyName) {
                    case "DisplayName": // Just piggyback on the display name, no explicit property for that
                        DisplayName = "\"" + gridVM.DisplayName + "\" Tab Properties";
                        break;
                    default:
                        break;
                 }
            };
            GridVM.PropertyChanged += gridVMPropertyChanged;
            // Raising DisplayName once sets the title at open time, e.g. a tab named Docs gives
            // the title "Docs" Tab Properties, with the quotes.
            GridVM.OnPropertyChanged("DisplayName");

            foreach (var set in gridVM.FolderSets) {
                foreach (var browser in set.Items) {
                    // Browsers stay disabled for as long as the window is open; Closed reverses
                    // this.
                    browser.Enabled = false;
                }
            }
        }

        private System.ComponentModel.PropertyChangedEventHandler gridVMPropertyChanged;

        protected override void Closed() {
            // Unsubscribing uses the stored delegate, which is why the handler is kept in a field
            // instead of an inline lambda.
            GridVM.PropertyChanged -= gridVMPropertyChanged;
            foreach (var set in gridVM.FolderSets) {
                foreach (var browser in set.Items) {
                    browser.Enabled = true;
                }
            }
        }

        #region Commands
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand AddRow { get; private set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand RemoveRow { get; private set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand AddBrowser { get; private set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand RemoveBrowser { get; private set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand AddToolbarItem { get; private set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand RemoveToolbarItem { get; private set; }
        #endregion

        #region VMCommands
        private FolderBrowserSetVM _AddRow() {
            FolderBrowserSetVM row = GridVM.AddRow();
            foreach (var browser in row.Items) {
                // A row added while the window is open is disabled like the rest, so Closed can
                // re-enable it with the others.
                browser.Enabled = false;
            }

            return row;
        }

        private void _RemoveRow() {
            // Always removes the last row, whatever is selected in the tree.
            if ((GridVM.FolderSets.Count) > 0) {
                FolderBrowserSetVM row = GridVM.FolderSets[GridVM.FolderSets.Count - 1];
                GridVM.FolderSets.Remove(row);
            }
        }

        private object GetSelectedVMObject() {
            // Returns null when nothing is selected, which the callers treat as no target.
            Lobster.MVVM.VM.TreeVM.ITreeNodeVM node = TreeManager.SelectedItem;
            if (null == node)
                return null;

            return node.Item;
        }

        private bool _CanRemoveBrowser() {
            // Only a selected item of type FolderBrowserInfoVM counts; its Y is the row index and
            // X the column within that row.
            FolderBrowserInfoVM cur = GetSelectedVMObject() as FolderBrowserInfoVM;
            if(null == cur)
                return false;

            // A row must keep at least one browser.
            return GridVM.FolderSets[cur.Y].Items.Count > 1;
        }

        private void _RemoveBrowser() {
            FolderBrowserInfoVM item = GetSelectedVMObject() as FolderBrowserInfoVM;
            if(null != item) {
                GridVM.FolderSets[item.Y].Items.RemoveAt(item.X);
            }
        }

        private void _AddBrowser() {
            FolderBrowserInfoVM item = GetSelectedVMObject() as FolderBrowserInfoVM;
            if(null != item) {
                FolderBrowserVM folderBrowser = new FolderBrowserVM();
                folderBrowser.InitNew();
                folderBrowser.Enabled = false;
                // The new browser goes right after the selected one, e.g. selected at X=1 puts the
                // new browser at index 2 of that row.
                GridVM.FolderSets[item.Y].Items.Insert(item.X + 1, folderBrowser);
            }
        }

        private void _AddToolbarItem() {
            UICommandVM uci = GetSelectedVMObject() as UICommandVM;
            if(null == uci) {
                // With no toolbar item selected, the new item is appended at the end.
                GridVM.ToolbarCommands.Add(new UICommandVM(UICommandType.Toolbar));
            } else {
                // IndexOf returns -1 for an item not in the list, so the new item then goes to
                // index 0.
                int index = GridVM.ToolbarCommands.IndexOf(uci);
                GridVM.ToolbarCommands.Insert(index + 1, new UICommandVM(UICommandType.Toolbar));
            }
        }

        private void _RemoveToolbarItem() {
            // Guards RemoveAt below, which would throw on an empty list.
            if(gridVM.ToolbarCommands.Count == 0)
                return;

            UICommandVM uci = GetSelectedVMObject() as UICommandVM;
            if(null == uci) {
                // With no toolbar item selected, the last item is removed.
                GridVM.ToolbarCommands.RemoveAt(gridVM.ToolbarCommands.Count - 1);
            } else {
                GridVM.ToolbarCommands.Remove(uci);
            }
        }
        #endregion
    }
}
