namespace Lobster.MPCV {
    /// <summary>
    /// Interaction logic for FolderBrowserGridProperties.xaml
    /// </summary>
    public partial class FolderBrowserGridProperties : System.Windows.Controls.UserControl {
        public FolderBrowserGridProperties() {
            // Loads the XAML-defined layout only.
            this.InitializeComponent();
        }
    }
}
