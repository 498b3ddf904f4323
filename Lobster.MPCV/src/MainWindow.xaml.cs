namespace Lobster.MPCV {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window {
        public MainWindow() {
            // Loads the XAML-defined layout only.
            InitializeComponent();
        }
    }
}
