/*
 * Wraps the folder browser of one grid cell and links it to another cell that acts as its sync
 * master. The master choices join a single "<None>" entry (an instance with no browser) with the
 * parent grid's browser infos, shown through a view that filters out this instance. Choosing a
 * master stores its 1-based position in that view as Item.SyncIndex and subscribes to the master's
 * property changes. Path changes are then mapped onto this browser's base path and, when enabled,
 * selections are matched by display name. OnLoaded picks the master back from the saved index.
 * Whenever the browser's items change, an optional shell script runs over wrappers of the items.
 */
using Lobster.Components.Collections.Joiner;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using Lobster.MVVM;
using Lobster.Components.PowerShell;
using Lobster.MPCV.Util;

namespace Lobster.MPCV.VM
{
	public class FolderBrowserInfoVM : ItemBox<FolderBrowserVM>
	{
		private FolderBrowserGridVM parent;

		// The source of all items
		private ReadOnlyObservableCollectionJoiner<ItemBox<FolderBrowserVM>, FolderBrowserInfoVM> SyncMasterJoiner;
		private CollectionViewSource SyncMasterViewSource;

		public FolderBrowserInfoVM(FolderBrowserGridVM parent, FolderBrowserVM pvm)
		{
			this.parent = parent;
			this.Item = pvm;

			// The "<None>" placeholder is built with a null browser and stops here, so it gets no
			// command, handlers or master options of its own.
			if(pvm == null)
			{
				return;
			}

			SetBasePath = new DelegateCommand(o =>
			{
				Item.BasePath = Item.CurrentPath;
			});

			pvm.PropertyChanged += (o, a) =>
			{
				switch(a.PropertyName)
				{
					case "DisplayName": OnPropertyChanged("DisplayName"); break;
				}
			};

			// DisplayName includes the grid position, so a change of X or Y is reported as a
			// DisplayName change as well.
			this.PropertyChanged += (o, a) =>
			{
				switch(a.PropertyName)
				{
					case "X":
					case "Y":
						OnPropertyChanged("DisplayName"); break;
				}
			};

			var noneList       = new ObservableCollection<ItemBox<FolderBrowserVM>>();
			noneList.Add(new FolderBrowserInfoVM(null, null));

			SyncMasterJoiner   =	new ReadOnlyObservableCollectionJoiner<ItemBox<FolderBrowserVM>, FolderBrowserInfoVM>();
			// CreateItemBox only casts, so every member of the joined collections must already be
			// a FolderBrowserInfoVM.
			SyncMasterJoiner.CreateItemBox = (o) => (FolderBrowserInfoVM)o;

			SyncMasterJoiner.Collections.Add(new ReadOnlyObservableCollection<ItemBox<FolderBrowserVM>>(noneList));
			SyncMasterJoiner.Collections.Add(parent.FolderBrowserInfo);

			SyncMasterViewSource        = new CollectionViewSource();
			SyncMasterViewSource.Source = SyncMasterJoiner.JoinedCollection;
			SyncMasterViewSource.Filter += SyncMasterViewSource_Filter;

			Item.ItemsChanged += Item_ItemsChanged;
		}

		public void OnLoaded()
		{
			Item.OnLoaded();

			// Positions start at 1, so a SyncIndex of 0 matches nothing and leaves no master, and
			// 1 picks the "<None>" entry; with options <None>, A, C (this cell B filtered out), a
			// SyncIndex of 3 selects C.
			var index = 1;

			foreach(FolderBrowserInfoVM infoVM in SyncMasterOptions)
			{
				if(index == Item.SyncIndex)
				{
					SyncMaster = infoVM;
					break;
				}

				index++;
			}
		}

		private void SyncMasterViewSource_Filter(object sender, FilterEventArgs e)
		{
			e.Accepted = e.Item != this;
		}

		public string DisplayName
		{
			get
			{
				if(Item == null)
				{
					return "<None>";
				}

				return string.Format("{0}, {1}: {2}", Y, X, Item.DisplayName);
			}
		}

		public ICollectionView SyncMasterOptions
		{
			get
			{
				return SyncMasterViewSource.View;
			}
		}

		public ICommand SetBasePath { get; private set; }

		private FolderBrowserInfoVM syncMaster;
		public FolderBrowserInfoVM SyncMaster
		{
			get
			{
				return syncMaster;
			}

			set
			{
				if(value != syncMaster)
				{
					// The old master is unsubscribed before the field changes, because
					// OnSyncMasterChange reads SyncMaster.
					OnSyncMasterChange();

					syncMaster = value;

					// The stored index is a position in the filtered, joined list; a value not
					// found there, such as null, leaves syncIndex at 0.
					var index = 1;
					var syncIndex = 0;

					foreach(FolderBrowserInfoVM opt in SyncMasterOptions)
					{
						if(opt == syncMaster)
						{
							syncIndex = index;
							break;
						}

						index++;
					}

					Item.SyncIndex = syncIndex;

					OnSyncMasterChanged();
				}
			}
		}

		private void OnSyncMasterChange()
		{
			if(SyncMaster != null && SyncMaster.Item != null)
			{
				SyncMaster.Item.PropertyChanged -= SyncMasterItem_PropertyChanged;
			}
		}

		private void OnSyncMasterChanged()
		{
			if(SyncMaster != null && SyncMaster.Item != null)
			{
				SyncMaster.Item.PropertyChanged += SyncMasterItem_PropertyChanged;
			}

			OnPropertyChanged("SyncMaster");
		}

		private void SyncMasterItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "CurrentPath": SyncMasterCurrentPathChanged(); break;
				// Selections follow the master only while Item.SyncCurrentSelection is set; path
				// changes always follow.
				case "Selection": if(Item.SyncCurrentSelection) { SyncMasterSelectionChanged(); } break;
			}
		}

		private void SyncMasterCurrentPathChanged()
		{
			if(SyncMaster == null)
			{
				return;
			}

			if(SyncMaster.Item == null)
			{
				return;
			}

			var syncSource = SyncMaster.Item.CurrentPath;
			var masterPath = SyncMaster.Item.BasePath;

			// Paths outside the master's base, a sibling such as C:\ab of the base C:\a included, are
			// ignored rather than mapped.
			if(!SyncMaster.Item.PathModel.ExtendsBasePath(syncSource))
			{
				return; // Choke when synced model reaches the bottom (there will be a root mismatch)
			}

			// Example: with master base C:\a, master path C:\a\x\y gives \x\y, and with this
			// browser's base D:\b the new path is D:\b\x\y.
			var relativeSyncPath = syncSource.Substring(masterPath.Length);

			var sourcePath = Item.BasePath + relativeSyncPath;

			Item.CurrentPath = sourcePath;
		}

		private void SyncMasterSelectionChanged()
		{
			if(SyncMaster == null)
			{
				return;
			}

			if(SyncMaster.Item == null)
			{
				return;
			}

			var syncSource = SyncMaster.Item.Selection;
			if(syncSource == null)
			{
				Item.Selection = null;
				return;
			}

			// The loop does not stop at the first match, so with duplicate names the last one is
			// selected; with no match the selection is left unchanged.
			foreach(var pvm in Item.Items)
			{
				if(pvm.DisplayName == syncSource.DisplayName)
				{
					Item.Selection = pvm;
				}
			}
		}

		private void Item_ItemsChanged()
		{
			// A null, empty or whitespace-only script path means no script runs.
			var script = Item.UpdateScriptPath;
			if(script == null || script.Trim().Length <= 0)
			{
				return;
			}

			// The "{home}" placeholder in the script path is replaced by the application data
			// path.
			script = script.Replace("{home}", Util.Util.GetAppDataPath());

			var updateScript = Util.ShellScriptFactory.Create(ShellScriptType.Synchronous);
			if(updateScript == null)
			{
				return;
			}

			foreach(var p in Item.Items)
			{
				// Each item is wrapped with this instance so the script can reach the matching
				// item in the sync master.
				var wrapper = new FolderItemWrapper(this, p);
				updateScript.AddInput(wrapper);
			}

			updateScript.AddScriptFromFile(script);
			updateScript.Run();
		}

		/// <summary>
		/// Pairs a browser item with its owner. GetSyncSource returns the first item with the same
		/// display name in the owner's sync master. It returns null when there is no master, when
		/// the master is "&lt;None&gt;", or when nothing matches.
		/// </summary>
		public class FolderItemWrapper
		{
			private FolderBrowserInfoVM owner;
			public FolderItemWrapper(FolderBrowserInfoVM infoVM, PathItemVM itemVM)
			{
				Item  = itemVM;
				owner = infoVM;
			}

			public PathItemVM Item { get; private set; }

			public PathItemVM GetSyncSource()
			{
				if(owner.SyncMaster == null)
				{
					return null;
				}

				if(owner.SyncMaster.Item == null)
				{
					return null;
				}

				var itemVM = owner.SyncMaster.Item;

				foreach(var p in itemVM.Items)
				{
					if(p.DisplayName == Item.DisplayName)
					{
						return p;
					}
				}

				return null;
			}
		}
	}
}
