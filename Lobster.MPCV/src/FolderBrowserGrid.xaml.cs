/*
 * Code-behind for the folder browser grid user control, whose constructor only loads its
 * XAML-defined content through InitializeComponent.
 */
using System.Xml.Serialization;

using Lobster.MVVM;
using Lobster.MPCV.VM;
using Lobster.MPCV.Util;
using System.Windows;
using System.Windows.Controls;

namespace Lobster.MPCV
{
	/// <summary>
	/// Interaction logic for FolderBrowserGrid.xaml
	/// </summary>
	public partial class FolderBrowserGrid : UserControl
	{
		public FolderBrowserGrid()
		{
			InitializeComponent();
		}

	}
}
