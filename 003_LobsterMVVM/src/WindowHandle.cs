using System.Windows;

namespace Lobster.MVVM
{
    /// <summary>
    /// Pairs a Window with its view model. ShowModal blocks until the window closes, while Show
    /// returns at once.
    /// </summary>
    public class WindowHandle : IWindowHandle
    {
        public UIElementVM ViewModel { get; private set; }
        public Window Window { get; private set; }


        public WindowHandle(Window w, UIElementVM vm)
        {
            this.Window = w;
            this.ViewModel = vm;
        }

        public void Show()
        {
            Window.Show();
        }

        public void ShowModal()
        {
            Window.ShowDialog();
        }

        public void Close()
        {
            Window.Close();
        }
    }
}
