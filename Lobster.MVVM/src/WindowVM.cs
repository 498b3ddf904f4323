/*
 * View model base for a window. Its Close command, when the overridable CanClose allows it, runs
 * the Closed hook and then raises RequestClose so whatever shows the window can close it. It also
 * carries a WindowState that starts as Maximized.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Lobster.MVVM
{
    public class WindowVM : UIElementVM
    {
        [XmlIgnore]
        public VMServicePack MVVMServices { get; set; }

        protected WindowVM(string displayName)
            : base(displayName)
        {
            // CanClose is re-evaluated whenever WPF re-queries commands, because DelegateCommand
            // forwards CanExecuteChanged to CommandManager.
            this.Close = new DelegateCommand(param => OnRequestClose(), param => CanClose());

            WindowState = System.Windows.WindowState.Maximized;

        }

        public virtual void OnLoaded()
        {
        }

        [XmlIgnore]
        public ICommand Close { get; private set; }

        protected virtual void Closed()
        {
        }

        protected virtual bool CanClose()
        {
            return true;
        }

        public event EventHandler RequestClose;
        protected void OnRequestClose()
        {
            // Closed runs before the RequestClose subscribers, so subclass cleanup happens even
            // when nothing listens for the event.
            Closed();

            if (RequestClose != null)
                RequestClose(this, EventArgs.Empty);
        }

        private WindowState windowState;
        public WindowState WindowState
        {
            get
            {
                return windowState;
            }
            set
            {
                // Assigning the current state raises no notification.
                if (this.windowState != value)
                {
                    windowState = value;
                    OnPropertyChanged("WindowState");
                }
            }
        }
    }
}
