/*
 * Code-behind for the grid properties window; the constructor just loads the XAML markup through
 * InitializeComponent and adds nothing else.
 */
using System.Windows.Controls;

using Lobster.MVVM;
using Lobster.MPCV.VM;
using System.Windows;

namespace Lobster.MPCV
{
	/// <summary>
	/// Interaction logic for FolderBrowserGridPropertiesWindow.xaml
	/// </summary>
	public partial class FolderBrowserGridPropertiesWindow : Window
	{
		public FolderBrowserGridPropertiesWindow()
		{
			InitializeComponent();
		}
	}
}
