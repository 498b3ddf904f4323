namespace Lobster.MPCV {
    /// <summary>
    /// Interaction logic for FolderBrowserColumnProperties.xaml
    /// </summary>
    public partial class FolderBrowserColumnProperties : System.Windows.Controls.UserControl {
        public FolderBrowserColumnProperties() {
            // Loads the XAML-defined layout only.
            InitializeComponent();
        }
    }
}
