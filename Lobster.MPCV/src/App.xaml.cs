/*
 * Starts the application: it registers each window type under a string key, restores the main view
 * model from app_state.xml or makes a new one when loading gives null, gives it the service pack,
 * runs its OnLoaded setup, and then creates and shows the main window bound to it.
 */
using System.Windows;
using Lobster.MPCV.VM;
using Lobster.MVVM;
using Lobster.MPCV.Util;

namespace Lobster.MPCV
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			var services            = new VMServicePack() { WindowServices = new WindowServices(), MessageBoxService = new MessageBoxService() };
			// The keys registered here are the names later passed to Create, as with "MainWindow"
			// below.
			services.WindowServices.Add("MainWindow", typeof(MainWindow));
			services.WindowServices.Add("TabConfigWindow", typeof(TabConfigWindow));
			services.WindowServices.Add("GridPropertiesWindow", typeof(FolderBrowserGridPropertiesWindow));
			services.WindowServices.Add("CommandConfigWindow", typeof(CommandConfigWindow));
			services.WindowServices.Add("BookmarkConfigurationWindow", typeof(BookmarkConfigurationWindow));
			
			var mainWindowVM = (MainWindowVM)Util.Util.Load(typeof(MainWindowVM), "app_state.xml");
			if(mainWindowVM == null)
			{
				mainWindowVM = new MainWindowVM();
			}

			mainWindowVM.MVVMServices = services;
			mainWindowVM.OnLoaded();

			services.WindowServices.Create("MainWindow", mainWindowVM, null).Show();
		}
	}
}
