namespace Lobster.MPCV {
    /// <summary>
    /// Interaction logic for CommandConfigWindow.xaml
    /// </summary>
    public partial class CommandConfigWindow : System.Windows.Window {
        public CommandConfigWindow() {
            // Loads the XAML-defined layout only.
            InitializeComponent();
        }
    }
}
