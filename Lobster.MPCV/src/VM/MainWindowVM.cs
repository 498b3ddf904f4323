 /*
  * Top-level view model for the main window. It owns the tab list, the hidden-tab list, the folder
  * browser global configuration and the context-menu commands, and it exposes commands that open
  * the configuration, properties, help and home-folder views. The constructor publishes the
  * instance through the static Get, which UICommandVM uses to reach the shared configuration.
  * OnLoaded either creates a fresh pair of tabs or reactivates restored ones, and Closed writes
  * the state to app_state.xml. A trailing "+" tab becomes a new tab when selected, and closing a
  * tab moves it into HiddenTabs.
  */
 using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.IO;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Diagnostics;

using Lobster.MVVM;
using Lobster.FolderBrowser.Commands;
using Lobster.MPCV.Util;

namespace Lobster.MPCV.VM
{
	public class MainWindowVM : WindowVM
	{
		public static MainWindowVM Get() { return mainWindowVM; }

		public MainWindowVM() : base("")
		{
			// Get returns the instance constructed most recently; its callers depend on that
			// construction having happened before they run.
			mainWindowVM = this;

			// Each invocation checks whether the "+" placeholder was picked and, if so, expands
			// it.
			SelectionChanged = new DelegateCommand((o) => { TryExpandPlusTab(); });

			ConfigureTabs = new DelegateCommand(
				(o) => {
					// Each window command builds a new view model that holds this instance and
					// shows the window registered under the given name.
					TabConfigWindowVM vm = new TabConfigWindowVM(this);
					MVVMServices.WindowServices.Create("TabConfigWindow", vm, this).Show();
				});

			ConfigureCommands = new DelegateCommand(
				(o) => {
					CommandConfigWindowVM vm = new CommandConfigWindowVM(this);
                    MVVMServices.WindowServices.Create("CommandConfigWindow", vm, this).Show();
				});

			ConfigureBookmarks = new DelegateCommand(
				(o) => {
					BookmarkConfigurationVM vm = new BookmarkConfigurationVM(this);
					MVVMServices.WindowServices.Create("BookmarkConfigurationWindow", vm, this).Show();
				});

			ShowProperties = new DelegateCommand(
				(o) =>
				{
					// Properties are shown only for the selected tab; with no selection the
					// command does nothing.
					FolderBrowserGridVM selectedTab = SelectedTab;
					if (selectedTab == null) return;
					FolderBrowserGridPropertiesWindowVM vm
						= new FolderBrowserGridPropertiesWindowVM(selectedTab);
					MVVMServices.WindowServices.Create("GridPropertiesWindow", vm, this).Show();
				});

			ShowHelp = new DelegateCommand(
				(o) =>
				{
					// The help file is looked up in a help subfolder next to the running
					// executable and opened through the shell, so its associated viewer handles
					// it.
					string helpFile = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
					helpFile = Path.Combine(helpFile, @"help\mpcv.chm");
					try
					{
						Process.Start(new ProcessStartInfo(helpFile) { UseShellExecute = true });
					}
					catch (Exception)
					{
						string err = string.Format("The help file could not be found in the " +
							"application subfolder \"{0}\"!",helpFile);
						MVVMServices.MessageBoxService.ShowOkCancelWarning("Help Error", err);
					}
				});

			OpenHomeFolder = new DelegateCommand(
				(o) =>
				{
					string appData="";
					try
					{
						// appData is assigned inside the try, so if GetAppDataPath itself throws,
						// the error message shows an empty path.
						appData = Lobster.MPCV.Util.Util.GetAppDataPath();
						Process.Start(new ProcessStartInfo(appData) { UseShellExecute = true });
					}
					catch (Exception)
					{
						string err = string.Format("The home folder \"{0}\" could" +
						" not be opened!", appData);
						MVVMServices.MessageBoxService.ShowOkErrorMessage("Error", err);
					}
				});

			FolderBrowserGlobalConfiguration = new Lobster.FolderBrowser.GlobalConfiguration();
			// Categories is replaced with an empty collection so the bookmark configuration has a
			// non-null list to edit.
			FolderBrowserGlobalConfiguration.Bookmarks.Categories = new ObservableCollection<Lobster.FolderBrowser.Bookmarks.BookmarkCategory>();
			ContextMenuCommands = new ObservableCollection<UICommandVM>();
		}

		public override void OnLoaded()
		{
			base.OnLoaded();
			// No tabs means a fresh start: one "New Tab" plus the "+" placeholder, which has to
			// stay last for the close logic.
			if (Tabs == null || Tabs.Count==0)
			{
				Tabs = new ObservableCollection<FolderBrowserGridVM>();
				FolderBrowserGridVM startTab = new FolderBrowserGridVM("New Tab");
				startTab.InitNew();
				Tabs.Add(startTab);
				Tabs.Add(new FolderBrowserGridVM("+"));
				SelectedTab = startTab;
			}
			else
			{
				// Config was loaded, tabs need to be restored.
				foreach (var tab in Tabs) tab.OnLoaded();
				if (Tabs.Count > 0) SelectedTab = Tabs[0];
			}

			// HiddenTabs is created if it is still null, because OnTabRequestClose adds to it
			// unconditionally.
			if (HiddenTabs == null) HiddenTabs = new ObservableCollection<FolderBrowserGridVM>();
			foreach (var tab in HiddenTabs) tab.OnLoaded();
		}

		protected override void Closed()
		{
			// save the state of the program
			Util.Util.Save(typeof(MainWindowVM), this, "app_state.xml");
			MVVMServices.WindowServices.CloseAllWindows();
		}

		/// <summary>
		/// Turns the selected "+" placeholder into a real tab and appends a new "+" at the end; the
		/// placeholder is recognised only by its DisplayName.
		/// </summary>
		private void TryExpandPlusTab()
		{
			if (SelectedTab == null) return;

			if (SelectedTab.DisplayName != "+") return;

			SelectedTab.DisplayName = "New Tab";
			SelectedTab.InitNew();
			Tabs.Add(new FolderBrowserGridVM("+"));
		}

		public ObservableCollection<FolderBrowserGridVM> Tabs
		{
			get { return tabs; }
			// Subscribes to collection changes and to RequestClose on every tab already in the new
			// collection; value must not be null, because it is subscribed to unconditionally.
			set
			{
				if (value == tabs) return;
				if (tabs != null) tabs.CollectionChanged -= OnTabsChanged;
				tabs = value;
				tabs.CollectionChanged += OnTabsChanged;
				foreach (FolderBrowserGridVM tab in tabs) 
					tab.RequestClose += OnTabRequestClose;
				OnPropertyChanged("Tabs");
			}
		}

		public ObservableCollection<FolderBrowserGridVM> HiddenTabs
		{
			get { return hiddenTabs; }
			set
			{
				if (value == hiddenTabs) return;
				hiddenTabs = value;
				OnPropertyChanged("HiddenTabs");
			}
		}

		/// <summary>
		/// Keeps RequestClose subscriptions in step with the collection: added tabs are hooked and
		/// removed ones unhooked, so tabs moved to HiddenTabs no longer reach OnTabRequestClose.
		/// </summary>
		private void OnTabsChanged(object sender,NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
				foreach (object obj in e.NewItems)
				{
					FolderBrowserGridVM tab = obj as FolderBrowserGridVM;
					if (tab!=null) tab.RequestClose += OnTabRequestClose;
				}

			if (e.OldItems != null)
				foreach (object obj in e.OldItems)
				{
					FolderBrowserGridVM tab = obj as FolderBrowserGridVM;
					if (tab != null) tab.RequestClose -= OnTabRequestClose;
				}
		}

		/// <summary>
		/// Handles the Tab RequestClose event. Moves the tab into the HiddenTabs collection.
		/// </summary>
		private void OnTabRequestClose(object sender,EventArgs e)
		{
			FolderBrowserGridVM tab = sender as FolderBrowserGridVM;
			ICommand temp = SelectionChanged;
			SelectionChanged = null; // temporarily disable the OnSelectionChanged event
			Tabs.Remove(tab);
			HiddenTabs.Add(tab);
			// With "+" last, Tabs[Count-2] is the last real tab: closing B from [A, B, +] while
			// "+" is selected selects A. When only "+" is left, TryExpandPlusTab expands it if it
			// is the selected tab.
			if (Tabs.Count==1) // only the plus tab remains
				TryExpandPlusTab();
			else if (SelectedTab.DisplayName == "+") 
				SelectedTab = Tabs[Tabs.Count - 2];
			SelectionChanged = temp; // enable OnSelectionChanged event
		}

		/// <summary>
		/// XmlIgnore keeps the commands and the current selection out of XML serialization; after a
		/// reload, OnLoaded selects the first tab instead.
		/// </summary>
		[XmlIgnore]
		public ICommand SelectionChanged
		{
			get { return selectionChanged; }
			private set { if (value != selectionChanged) { selectionChanged = value; OnPropertyChanged("SelectionChanged"); } }
		}

		[XmlIgnore]
		public FolderBrowserGridVM SelectedTab
		{
			get { return selectedTab; }
			// The outgoing tab is notified before the field changes.
			set { if (value != selectedTab) { TabDeselected(selectedTab); selectedTab = value; OnPropertyChanged("SelectedTab"); } }
		}

		private void TabDeselected(FolderBrowserGridVM oldTab)
		{
			if (oldTab == null) return;
			// EndEditing is toggled rather than set, so every deselection changes its value
			// whatever it was before.
			oldTab.EndEditing = !oldTab.EndEditing;
		}

		[XmlIgnore]
		public ICommand ConfigureTabs { get; private set; }

		[XmlIgnore]
		public ICommand ConfigureCommands { get; private set; }

		[XmlIgnore]
		public ICommand ConfigureBookmarks { get; private set; }

		[XmlIgnore]
		public ICommand ShowProperties { get; private set; }

		[XmlIgnore]
		public ICommand ShowHelp { get; private set; }

		[XmlIgnore]
		public ICommand OpenHomeFolder { get; private set; }

		public Lobster.FolderBrowser.GlobalConfiguration FolderBrowserGlobalConfiguration { get; set; }
		public ObservableCollection<UICommandVM> ContextMenuCommands { get; set; }

		public bool IsAlwaysOnTop
		{
			get { return isAlwaysOnTop; }
			set { if (isAlwaysOnTop != value) { isAlwaysOnTop = value;OnPropertyChanged("IsAlwaysOnTop"); } }
		}

		private static MainWindowVM mainWindowVM;
		private ObservableCollection<FolderBrowserGridVM> tabs;
		private ObservableCollection<FolderBrowserGridVM> hiddenTabs;
		private ICommand selectionChanged;
		private FolderBrowserGridVM selectedTab;
		private bool isAlwaysOnTop;
	}
}
