// Stand-in for the Blend SDK's System.Windows.Interactivity EventTrigger and InvokeCommandAction:
// the named event of the element runs each action of the trigger.
using System.Reflection;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    [ContentProperty("Actions")]
    public class EventTrigger : Freezable
    {
        private static readonly DependencyProperty ActionsProperty = DependencyProperty.Register(
            "Actions", typeof(AttachedCollection<TriggerAction>), typeof(EventTrigger));

        private DependencyObject source;
        private Delegate handler;

        public EventTrigger()
        {
            SetValue(ActionsProperty, new AttachedCollection<TriggerAction>());
        }

        /// <summary>
        /// EventName is a plain property with no default in this stub, so it has to be set; in the
        /// Blend SDK it is a dependency property that defaults to Loaded.
        /// </summary>
        public string EventName { get; set; }

        public AttachedCollection<TriggerAction> Actions
        {
            get { return (AttachedCollection<TriggerAction>)GetValue(ActionsProperty); }
        }

        internal void Attach(DependencyObject obj)
        {
            source = obj;
            var eventInfo = obj.GetType().GetEvent(EventName);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                GetType().GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance));
            eventInfo.AddEventHandler(obj, handler);
        }

        internal void Detach()
        {
            source.GetType().GetEvent(EventName).RemoveEventHandler(source, handler);
            source = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (var action in Actions)
                action.Invoke(e);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    public abstract class TriggerAction : Freezable
    {
        protected internal abstract void Invoke(object parameter);
    }

    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected internal override void Invoke(object parameter)
        {
            var command = Command;
            // This stub passes the event arguments as the command parameter; the Blend SDK's
            // InvokeCommandAction passes its own CommandParameter property instead.
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new InvokeCommandAction();
        }
    }
}
