/*
 * Gives a typed front to a CollectionJoiner: Collections mirrors, index for index, into the inner
 * joiner's Collections, and JoinedCollection is the inner joiner's flat list. CreateItemBox takes
 * a TItem and is adapted to the inner joiner's object-typed delegate, so callers never see the
 * untyped form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Lobster.Components.Collections.Joiner
{
    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    /// <typeparam name="TJoinedItem"></typeparam>
    public class ReadOnlyObservableCollectionJoiner<TItem, TJoinedItem>
        where TItem : class
        where TJoinedItem : class
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public delegate TJoinedItem CreateItemBoxDelegate(TItem value);

        ObservableCollection<ReadOnlyObservableCollection<TItem>> collections;
        CreateItemBoxDelegate createItemBox;

        /// <summary>
        /// 
        /// </summary>
        public ReadOnlyObservableCollectionJoiner()
        {
            collections = new ObservableCollection<ReadOnlyObservableCollection<TItem>>();
            collections.CollectionChanged += new NotifyCollectionChangedEventHandler(collections_CollectionChanged);
        }

        void collections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset carries no old items, so the inner list is cleared outright.
                innerJoiner.Collections.Clear();
            }
            int pos = e.OldStartingIndex;
            if (pos >= 0 && e.OldItems != null)
                foreach (ICollection item in e.OldItems)
                {
                    // Index not advanced: each RemoveAt shifts later lists down to pos.
                    innerJoiner.Collections.RemoveAt(pos);
                }
            pos = e.NewStartingIndex;
            if (pos >= 0 && e.NewItems != null)
                foreach (ICollection item in e.NewItems)
                {
                    // Same index as here, so both lists stay aligned and later removals by index
                    // hit the right list.
                    innerJoiner.Collections.Insert(pos, item);
                    pos++;
                }
        }

        /// <summary>
        /// Created with the object, so JoinedCollection is never null; it does all the joining.
        /// </summary>
        CollectionJoiner<TJoinedItem> innerJoiner = new CollectionJoiner<TJoinedItem>();

        /// <summary>
        /// 
        /// </summary>
        public ReadOnlyObservableCollection<TJoinedItem> JoinedCollection
        {
            get
            {
                return innerJoiner.JoinedCollection;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ObservableCollection<ReadOnlyObservableCollection<TItem>> Collections
        {
            get { return collections; }
        }

        /// <summary>
        /// 
        /// </summary>
        public CreateItemBoxDelegate CreateItemBox
        {
            get { return createItemBox; }
            set
            {
                // Setting the same delegate again leaves the inner adapter as it is.
                if (value == createItemBox)
                    return;
                createItemBox = value;
                if (createItemBox == null)
                    innerJoiner.CreateItemBox = null;
                else
                    innerJoiner.CreateItemBox = delegate(object i)
                    {
                        // Items come from ReadOnlyObservableCollection<TItem> lists, so the cast
                        // to TItem holds for them.
                        return createItemBox((TItem)i);
                    };
            }
        }
    }
}
