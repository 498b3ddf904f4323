// Stand-in for the Blend SDK's System.Windows.Interactivity Interaction class: the attached
// Behaviors and Triggers collections, each attaching its items to the element that owns it.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(AttachedCollection<Behavior>), typeof(Interaction));

        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(AttachedCollection<EventTrigger>), typeof(Interaction));

        public static AttachedCollection<Behavior> GetBehaviors(DependencyObject obj)
        {
            return GetCollection<Behavior>(obj, BehaviorsProperty, (b, o) => b.Attach(o), b => b.Detach());
        }

        public static AttachedCollection<EventTrigger> GetTriggers(DependencyObject obj)
        {
            return GetCollection<EventTrigger>(obj, TriggersProperty, (t, o) => t.Attach(o), t => t.Detach());
        }

        /// <summary>
        /// Made on first use and stored in the element's property, which gives its items the
        /// element as inheritance context.
        /// </summary>
        private static AttachedCollection<T> GetCollection<T>(DependencyObject obj, DependencyProperty property,
            Action<T, DependencyObject> attach, Action<T> detach) where T : Freezable
        {
            var collection = (AttachedCollection<T>)obj.GetValue(property);
            if (collection == null)
            {
                collection = new AttachedCollection<T>();
                obj.SetValue(property, collection);
                ((INotifyCollectionChanged)collection).CollectionChanged += (s, e) =>
                {
                    if (e.OldItems != null)
                        foreach (T item in e.OldItems)
                            detach(item);
                    if (e.NewItems != null)
                        foreach (T item in e.NewItems)
                            attach(item, obj);
                };
            }
            return collection;
        }
    }

    public class AttachedCollection<T> : FreezableCollection<T> where T : DependencyObject
    {
        protected override Freezable CreateInstanceCore()
        {
            return new AttachedCollection<T>();
        }
    }
}
