/*
 * Supplies the top-level model that lists all ready drives. The path model selector reaches it for
 * the empty path or when going up from a drive root. DriveListModelCreator is the exported
 * prototype that gets cloned and asked. The created model fills its list when enabled and exposes
 * it read-only.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using Lobster.Components;
using System.IO;

namespace Lobster.FolderBrowser
{
    public class DriveListModel : PathModelBase<DriveListModelConfiguration>
    {
        ObservableCollection<IPathItemModel>            items;
        ReadOnlyObservableCollection<IPathItemModel>    items_ro;

        public DriveListModel(DriveListModelConfiguration c)
        {
            configuration = c;

            items    = new ObservableCollection<IPathItemModel>();
            // The read-only wrapper views the same list, so later additions and their change
            // events show through it.
            items_ro = new ReadOnlyObservableCollection<IPathItemModel>(items);
        }

        protected override bool TryEnable()
        {
            var drives = DriveInfo.GetDrives();

            foreach (DriveInfo drive in drives)
            {
                // Drives that are not ready, such as an optical drive without media, are left out.
                if (drive.IsReady)
                {
                    items.Add(new DriveModel(drive.Name));
                }
            }

            OnItemsChanged();
            return true;
        }

        public override ReadOnlyObservableCollection<IPathItemModel> Items
        {
            get { return items_ro; }
        }
    }


    [Export(typeof(IPathModelCreator))]
    class DriveListModelCreator : PathModelCreatorBase
    {
        public override IPathModel CreatePathModel()
        {
            return new DriveListModel((DriveListModelConfiguration)Configuration);
        }

        public override bool CanNavigate(string offsetPath, string path)
        {
            // Only the empty path maps to the drive list, whatever the offset path is.
            if (path == "") return true;

            return false;
        }

        public override bool CanNavigateUp(string offsetPath)
        {
            // Matches a path ending in a drive root, such as "D:\" but not "D:\Data", so going up
            // from a root opens the drive list.
            if (Regex.IsMatch(offsetPath, @"[a-zA-Z]:\\$")) return true;
            return false;
        }

        public override object Clone()
        {
            // The clone carries no configuration; the path model selector assigns one to it.
            return new DriveListModelCreator();
        }
    }
}
