/*
 * Lists the main window's hidden tabs and lets the user show the selected tab again or delete it
 * after a yes/no confirmation. A double click does the same as Show. Both commands act on
 * SelectedItem and are disabled while it is null.
 */
namespace Lobster.MPCV.VM {
    public class TabConfigWindowVM : Lobster.MVVM.WindowVM {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FolderBrowserGridVM SelectedItem { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public MainWindowVM Parent { get; private set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand Show { get; private set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand Delete { get; private set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.Windows.Input.ICommand MouseDoubleClicked { get; private set; }

        public TabConfigWindowVM(MainWindowVM _parent) : base("Hidden Tabs") {
            Parent = _parent;
            MVVMServices = Parent.MVVMServices;

            this.Show = new Lobster.MVVM.DelegateCommand(
                o => {
                    if (null != SelectedItem) {
                        // Inserts before the last tab, e.g. with three tabs the restored tab goes
                        // to index 2 and becomes second to last; with no tabs it goes to index 0.
                        int index = Parent.Tabs.Count - 1;
                        if (index < 0) {
                            index = 0;
                        }
                        Parent.Tabs.Insert(index, SelectedItem);
                        Parent.HiddenTabs.Remove(SelectedItem);
                    }
                },
                o => {
                    return null != SelectedItem;
                });

            this.Delete = new Lobster.MVVM.DelegateCommand(
                o => {
                    if (null != SelectedItem) {
                         if (Lobster.MVVM.MessageBoxYesNoResult.Positive == 
                            MVVMServices.MessageBoxService.ShowYesNoQuestion("Please Confirm", "Do you really want to delete the currently selected Tab?")) {

                            // Deleting only removes the tab from HiddenTabs, because a hidden tab
                            // is no longer in Tabs.
                            Parent.HiddenTabs.Remove(SelectedItem);
                        }
                    }
                },
                o => {
                    return null != SelectedItem;
                });

            this.MouseDoubleClicked = new Lobster.MVVM.DelegateCommand(
                o => {
                    // Execute skips CanExecute, but Show's own null check makes a double click
                    // with nothing selected do nothing.
                    this.Show.Execute(o);
                });
        }

    }
}
