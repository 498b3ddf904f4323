// Stand-in for the Blend SDK's System.Windows.Interactivity Behavior classes: a behaviour is a
// Freezable, so bindings on its properties see the DataContext of the element it is attached to.
namespace System.Windows.Interactivity
{
    public abstract class Behavior : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        public new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }
}
