/*
 * Keeps one flat observable list of boxed items that joins, in order, the items of every list in
 * Collections. Changes to Collections itself, and item changes inside each member list that raises
 * CollectionChanged, become removes and inserts inside that list's block of the flat list. A block
 * starts at the sum of the counts of the lists before it. After every change UpdateBox gives each
 * box that implements IItemPositionInfo its column inside its list and the list's index, and
 * callers read the flat list through the read-only JoinedCollection wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;

namespace Lobster.Components.Collections.Joiner
{
    public class CollectionJoiner<TJoinedItem>
        where TJoinedItem : class
    {
        ReadOnlyObservableCollection<TJoinedItem> _joinedCollection;
        public ReadOnlyObservableCollection<TJoinedItem> JoinedCollection { get { return _joinedCollection; } }


        /// <summary>
        /// The writable list behind JoinedCollection; only this class edits it, and the wrapper
        /// passes its change events on to readers.
        /// </summary>
        ObservableCollection<TJoinedItem> joinedCollection;
        /// <summary>
        /// 
        /// </summary>
        public CollectionJoiner()
        {
            joinedCollection = new ObservableCollection<TJoinedItem>();
            _joinedCollection = new ReadOnlyObservableCollection<TJoinedItem>(joinedCollection);

            Collections = new ObservableCollection<ICollection>();
            Collections.CollectionChanged += new NotifyCollectionChangedEventHandler(collections_CollectionChanged);
        }

        /// <summary>
        /// Returns where list p's block starts in the flat list: the sum of the counts of lists 0
        /// to p-1, stopping at the end of Collections. With counts 2, 3, 1 and p = 2 this gives 5;
        /// p's own count is not summed, so it may already hold its new size.
        /// </summary>
        int GetFirstJoinedCollectionPos(int p)
        {
            int pos = 0;
            for (int i = 0; i < p; i++)
            {
                if (i >= Collections.Count)
                    return pos;
                pos += Collections[i].Count;
            }
            return pos;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public delegate TJoinedItem CreateItemBoxDelegate(object value);
        /// <summary>
        /// 
        /// </summary>
        public CreateItemBoxDelegate CreateItemBox { get; set; }

        void collections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // By the time of a Reset Collections is already empty, so the lists to unsubscribe
                // come from the ones subscribed so far.
                foreach (INotifyCollectionChanged innerNotify in subscribed)
                {
                    innerNotify.CollectionChanged -= InputCollectionChanged;
                }
                subscribed.Clear();
                joinedCollection.Clear();
            }

            // Lists before pos are unchanged, so the offset is right; pos is not advanced because
            // each removed block closes up and the next one starts at the same offset. As many
            // boxes are removed as the removed list holds now.
            int pos = e.OldStartingIndex;
            if (pos >= 0 && e.OldItems != null)
                foreach (object innerCollection in e.OldItems)
                {
                    if (innerCollection == null)
                        continue;
                    INotifyCollectionChanged innerNotify = innerCollection as INotifyCollectionChanged;
                    if (innerNotify != null && subscribed.Remove(innerNotify))
                        innerNotify.CollectionChanged -= InputCollectionChanged;

                    int offset = GetFirstJoinedCollectionPos(pos);
                    foreach (var joinedItem in (ICollection)innerCollection)
                    {
                        joinedCollection.RemoveAt(offset);
                    }
                }

            pos = e.NewStartingIndex;
            if (pos >= 0 && e.NewItems != null)
                foreach (object innerCollection in e.NewItems)
                {
                    if (innerCollection == null)
                        continue;
                    INotifyCollectionChanged innerNotify = innerCollection as INotifyCollectionChanged;
                    if (innerNotify != null)
                    {
                        innerNotify.CollectionChanged += InputCollectionChanged;
                        // Recorded so a later Reset of Collections can unsubscribe it.
                        subscribed.Add(innerNotify);
                    }

                    int offset = GetFirstJoinedCollectionPos(pos);
                    foreach (var joinedItem in (ICollection)innerCollection)
                    {
                        // CreateItemBox must be set before a non-empty list is added, since it is
                        // called once per item.
                        joinedCollection.Insert(offset++, CreateItemBox(joinedItem));
                    }
                    // The next new list follows this one, so its block starts after the boxes just
                    // inserted.
                    pos++;
                }
            
            UpdateBox();
        }

        /// <summary>
        /// Handles an item change inside one member list; pos is the start of that list's block in
        /// the flat list.
        /// </summary>
        void InputCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Construct the joined collection.
            // 1. Make sure the calling collection position is in the right position.
            int pos = GetFirstJoinedCollectionPos(Collections.IndexOf((ICollection)sender));

            // 2. Do a join for the index.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The list is already emptied or rebuilt: its old block is what the joined list
                // holds beyond the other lists' counts, and its current items make the new block.
                ICollection changed = (ICollection)sender;
                // With lists of 2 and 3 items where the second is reset to 1 item, the flat list
                // holds 5 and the counts now sum to 3, so 5 - 3 + 1 = 3 stale boxes are removed at
                // pos 2 before 1 new box goes in.
                for (int stale = joinedCollection.Count - GetFirstJoinedCollectionPos(Collections.Count) + changed.Count; stale > 0; stale--)
                    joinedCollection.RemoveAt(pos);
                foreach (var joinedItem in changed)
                    joinedCollection.Insert(pos++, CreateItemBox(joinedItem));
            }

            // Remove, Replace and Move land here; the offset stays fixed because each RemoveAt
            // shifts the following boxes down. A Reset carries no OldItems or NewItems, so it
            // skips both steps.
            if (e.OldItems != null)
            {
                int offset = pos + e.OldStartingIndex;
                foreach (var joinedItem in e.OldItems)
                {
                    joinedCollection.RemoveAt(offset);
                }
            }
            int newStartingIndex = pos + e.NewStartingIndex;
            if (e.NewItems != null)
            {
                foreach (var joinedItem in e.NewItems)
                {
                    // Each new item goes after the one before it, so a multi-item add keeps its
                    // order.
                    joinedCollection.Insert(newStartingIndex++, 
                        CreateItemBox(joinedItem));
                }
            }

            UpdateBox();
        }

        /// <summary>
        /// Recomputes every box's position from scratch, walking the flat list in step with the
        /// lists in order.
        /// </summary>
        void UpdateBox()
        {
            // Calc the number of cols.
            int maxCols = 0;
            foreach (ICollection innerCollection in Collections)
            {
                maxCols += innerCollection.Count;
            }

            int col = 0;
            int row = 0;
            int count = JoinedCollection.Count;
            for (int i = 0; i < count; i++)
            {
                // Skips lists whose items are all numbered, and empty ones, but never past the
                // last list. With counts 2, 0, 1 the third box gets X 0, Y 2.
                while (row < Collections.Count - 1 && col == Collections[row].Count)
                {
                    col = 0;
                    row++;
                }
                IItemPositionInfo box = JoinedCollection[i] 
                    as IItemPositionInfo;
                if(box != null)
                {
                    box.X = col;
                    box.Y = row;
                }
                col++;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ObservableCollection<ICollection> Collections { get; private set; }

        /// <summary>
        /// The lists this joiner listens to, kept apart from Collections, which a Reset has
        /// already emptied.
        /// </summary>
        List<INotifyCollectionChanged> subscribed = new List<INotifyCollectionChanged>();
    }
}
