/*
 * Code-behind for the folder browser user control; its constructor only loads the XAML-defined
 * layout through InitializeComponent and adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using Lobster.FolderBrowser;
using Lobster.FolderBrowser.Bookmarks;
using Lobster.MPCV.Util;
using Lobster.MPCV.VM;
using Lobster.MVVM;

namespace Lobster.MPCV
{
    /// <summary>
	/// Interaction logic for FolderBrowser.xaml
	/// </summary>
	public partial class FolderBrowser : UserControl
	{
		public FolderBrowser()
		{
			InitializeComponent();
		}
    }
}
