/*
 * Keeps an observable list of the entries in one directory and follows changes through a
 * FileSystemWatcher. Enabling creates the lists if needed, starts the watcher and runs a first
 * scan on a task. Creations and deletions cause a full rescan, whose result is merged by item name
 * on the captured synchronization context. Other changes refresh details in place, and renames are
 * posted to the context.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lobster.FolderBrowser
{
    internal partial class FolderModel : PathModelBase<FolderModelConfiguration>
    {
	ObservableCollection<IPathItemModel> items;
	ReadOnlyObservableCollection<IPathItemModel> items_ro;
	FileSystemWatcher directoryWatcher;
	SynchronizationContext syncContext;

	public FolderModel(string Path, FolderModelConfiguration Config)
	    : base()
	{
	    // The path must exist when the model is built; otherwise construction fails.
	    if (!Directory.Exists(Path))
		throw new Exception("FolderModel was given an invalid path!");
	    Path = new DirectoryInfo(Path).ToString();
	    configuration = Config;

	    // Captures the creating thread's context so that list updates are posted back to it.
	    // Without one, a default context runs posts on the thread pool.
	    syncContext = SynchronizationContext.Current;
	    if (syncContext == null)
		syncContext = new SynchronizationContext();

	    items = new ObservableCollection<IPathItemModel>();
	    items_ro = new ReadOnlyObservableCollection<IPathItemModel>(items);

	    directoryWatcher = new FileSystemWatcher();
	    directoryWatcher.NotifyFilter = NotifyFilters.FileName
		| NotifyFilters.DirectoryName | NotifyFilters.Attributes
		| NotifyFilters.Size | NotifyFilters.LastWrite
		| NotifyFilters.LastAccess;
	    directoryWatcher.Created += new FileSystemEventHandler(OnFolderContentsChanged);
	    directoryWatcher.Changed += new FileSystemEventHandler(OnFolderContentsChanged);
	    directoryWatcher.Deleted += new FileSystemEventHandler(OnFolderContentsChanged);
	    directoryWatcher.Renamed += new RenamedEventHandler(OnFolderContentsRenamed);

	    currentPath = Path;
	    // The watcher is only pointed at the folder here; it raises no events until TryEnable.
	    directoryWatcher.Path = currentPath;
	}

	public override System.Collections.ObjectModel.ReadOnlyObservableCollection<IPathItemModel> Items
	{
	    get { return items_ro; }
	}

	volatile bool isRecollecting;
    }

    internal partial class FolderModel
    {
	/// <summary>
	/// Clears both collections, so Items returns null while disabled; enabling again makes new
	/// ones.
	/// </summary>
	protected override bool TryDisable()
	{
	    directoryWatcher.EnableRaisingEvents = false;

	    // Free up memory
	    items = null;
	    items_ro = null;

	    return true;
	}

	protected override bool TryEnable()
	{
	    if (items == null)
	    {
		items = new ObservableCollection<IPathItemModel>();
		items_ro = new ReadOnlyObservableCollection<IPathItemModel>(items);
	    }
	    directoryWatcher.EnableRaisingEvents = true;
	    // The first listing runs off the calling thread, and the null arguments take the full
	    // rescan path.
	    Task.Factory.StartNew(new Action(() =>
	    {
		OnFolderContentsChanged(null, null);
	    }));

	    return true;
	}

	private ObservableCollection<IPathItemModel> CreateItemCollection()
	{
	    bool lockWasTaken = false;
	    try
	    {
		// Non-blocking: a request arriving during a scan sets isRecollecting and returns null.
		// Example: event B finds scan A holding the lock, sets the flag and returns. A then
		// finishes its pass, sees the flag and scans again, which picks up B's change.
		Monitor.TryEnter(_locker, ref lockWasTaken);
		if (!lockWasTaken)
		{
		    isRecollecting = true;
		    return null;
		}

		var items = new ObservableCollection<IPathItemModel>();

		do
		{
		    isRecollecting = false;
		    // A rescan starts from an empty list, so entries of the pass before are not doubled.
		    items.Clear();

		    for (int i = 0; i < 2; i++)
		    {
			bool okToContinue = true;
			if (configuration != null)
			{
			    okToContinue = (i == 0 ?
				configuration.ShowSubFolders : configuration.ShowFiles);
			}
			if (!okToContinue)
			    continue;

			// Pass 0 lists subfolders and pass 1 lists files, each skipped when the configuration
			// turns it off. A null configuration shows both.
			var entries = (i == 0 ?
			    Directory.GetDirectories(CurrentPath) : Directory.GetFiles(CurrentPath));
			foreach (var entry in entries)
			{
			    var c_item = (i == 0 ?
				 (FolderItemModelBase)
				 new FolderFolderModel(entry, configuration) :
				 (FolderItemModelBase)
				 new FolderFileModel(entry, configuration));

			    if (c_item.IsVisible)
				items.Add(c_item);
			}
		    }
		} while (isRecollecting);

		return items;
	    }
	    finally
	    {
		if (lockWasTaken)
		    Monitor.Exit(_locker);
	    }
	}

	private void OnFolderContentsChanged(object source, FileSystemEventArgs e)
	{
	    // Only creations, deletions and the initial null call rebuild the listing; other changes
	    // refresh the matching entries in place.
	    if (e == null ||
		e.ChangeType == WatcherChangeTypes.Created ||
		e.ChangeType == WatcherChangeTypes.Deleted)
	    {
		var newItemCollection = CreateItemCollection();
		if (newItemCollection == null)
		    return; // Could not run atm

		syncContext.Post(new SendOrPostCallback(
		    delegate(object state)
		    {
			lock (itemsLocker)
			{
			    if (items == null)
				return; // Disabled since the listing was posted

			    // Figure out what can be added to or removed 
			    // from the item collection

			    var toAdd = new List<IPathItemModel>(
				from m in newItemCollection
				where (from n in items
				       where n.ItemName == m.ItemName
				       select n).Count() == 0
				select m
			    );

			    // Matching is by ItemName only. Entries present in both lists keep their existing
			    // objects, and an entry whose details changed is not replaced.
			    var toRemove = new List<IPathItemModel>(
				from m in items
				where (from n in newItemCollection
				       where n.ItemName == m.ItemName
				       select n).Count() == 0
				select m
			    );


			    // Add new items and remove old items

			    foreach (var m in toAdd)
			    {
				((PathItemModelBase)m).SynchronizationContext =
				    SynchronizationContext.Current;
				items.Add(m);
			    }

			    foreach (var m in toRemove)
			    {
				((PathItemModelBase)m).SynchronizationContext =
				    null;
				items.Remove(m);
			    }

			    OnItemsChanged();
			}
		    }), null);
	    }
	    else
	    {
		lock (itemsLocker)
		{
		    if (items == null)
			return; // Disabled

		    // This runs on the watcher's thread, not the context, and updates every entry whose
		    // name equals the reported name.
		    foreach (var m in items)
		    {
			if (m.ItemName == e.Name)
			{
			    ((FolderItemModelBase)m).UpdateDetails();
			}
		    }
		}
	    }
	}

	private void OnFolderContentsRenamed(object source, RenamedEventArgs e)
	{
	    // Renames are applied on the context, keeping the existing object and giving it the new
	    // name through SetItemName.
	    syncContext.Post(new SendOrPostCallback((object state) =>
	    {
		lock (itemsLocker)
		{
		    if (items == null)
			return; // Disabled

		    foreach (var entry in items)
		    {
			var folder = entry as FolderItemModelBase;
			if (folder.ItemName == e.OldName)
			{
			    folder.SetItemName(e.Name);
			}
		    }
		}
	    }), null);
	}

	/// <summary>
	/// _locker serializes scans; itemsLocker guards reads and edits of the item list.
	/// </summary>
	private object _locker = new object();
	private object itemsLocker = new object();
    }
}
