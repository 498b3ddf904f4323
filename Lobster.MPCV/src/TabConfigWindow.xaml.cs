using System.Windows;
using System.Windows.Controls;


namespace Lobster.MPCV
{
    /// <summary>
    /// Interaction logic for TabConfigWindow.xaml
    /// </summary>
    public partial class TabConfigWindow : Window
    {
		/// <summary>
		/// Contents and bindings are defined in the XAML.
		/// </summary>
		public TabConfigWindow()
        {
            InitializeComponent();
        }
    }
}
