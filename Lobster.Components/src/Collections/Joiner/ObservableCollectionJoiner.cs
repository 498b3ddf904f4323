/*
 * Lets callers join writable ObservableCollection lists: each list added to Collections is wrapped
 * in a new ReadOnlyObservableCollection and put at the same index in the base Collections, whose
 * joiner does the flattening. The one-parameter form sets CreateItemBox to wrap each item in an
 * ItemBox<TItem>.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Lobster.Components.Collections.Joiner
{
    public class ObservableCollectionJoiner<TItem, TJoinedItem> : ReadOnlyObservableCollectionJoiner<TItem, TJoinedItem>
        where TItem : class
        where TJoinedItem : class
    {
        ObservableCollection<ObservableCollection<TItem>> collections;

        /// <summary>
        /// 
        /// </summary>
        public ObservableCollectionJoiner()
        {
            collections = new ObservableCollection<ObservableCollection<TItem>>();
            collections.CollectionChanged += new NotifyCollectionChangedEventHandler(collections_CollectionChanged);
        }

        void collections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int pos;
            // A Reset (Clear) carries no old items, so the base list is emptied outright.
            if (e.Action == NotifyCollectionChangedAction.Reset)
                base.Collections.Clear();
            if (e.OldItems != null)
            {
                pos = e.OldStartingIndex;
                foreach (ObservableCollection<TItem> item in e.OldItems)
                {
                    // Removing at the same index each time keeps the base list aligned index for
                    // index with this one, since each removal shifts later lists down.
                    base.Collections.RemoveAt(pos);
                }
            }
            if (e.NewItems != null)
            {
                pos = e.NewStartingIndex;
                foreach (ObservableCollection<TItem> item in e.NewItems)
                {
                    // The wrapper passes on the source list's item changes, so the joiner sees
                    // them.
                    base.Collections.Insert(pos++, new ReadOnlyObservableCollection<TItem>(item));
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        new public ObservableCollection<ObservableCollection<TItem>> Collections
        {
            get { return collections; }
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public class ObservableCollectionJoiner<TItem> : ObservableCollectionJoiner<TItem, ItemBox<TItem>>
        where TItem : class
    {
        /// <summary>
        /// 
        /// </summary>
        public ObservableCollectionJoiner()
        {
            // Set in the constructor so items can be boxed from the first list added.
            base.CreateItemBox = delegate(TItem item)
                {
                    return new ItemBox<TItem> { Item = item };
                };
        }
    }
}
