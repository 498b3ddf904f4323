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
            // WPF refuses Close on a window that is closing or closed, as it is when its own
            // Closed event asks its view model to close it.
            w.Closing += (o, e) => closing = !e.Cancel;
        }

        bool closing;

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
            if (!closing)
                Window.Close();
        }
    }
}
