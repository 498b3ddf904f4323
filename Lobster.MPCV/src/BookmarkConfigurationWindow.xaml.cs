namespace Lobster.MPCV {
    /// <summary>
    /// Interaction logic for BookmarkConfigurationWindow.xaml
    /// </summary>
    public partial class BookmarkConfigurationWindow : System.Windows.Window {
        public BookmarkConfigurationWindow() {
            // Loads the XAML-defined layout; no other setup happens here.
            InitializeComponent();
        }
    }
}
