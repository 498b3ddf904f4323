/*
 * Gives boxed items from the joiners an X and Y that raise PropertyChanged only when the value
 * actually changes; ItemBox and ItemBox<T> add the wrapped item.
 */
using Lobster.Components;

namespace Lobster.Components.Collections.Joiner
{
    /// <summary>
    /// </summary>
    public class ItemPositionInfo : ChangeNotifyingObject ,IItemPositionInfo
    {
        private int x;
        /// <summary>
        /// </summary>
        public int X
        {
            get { return x; }
            set
            {
                // UpdateBox sets every box on each change, so unchanged positions stay silent.
                if (value != x)
                {
                    x = value;
                    // Raised through ChangeNotifyingObject, which posts to its
                    // SynchronizationContext when one is set and is not the current one.
                    OnPropertyChanged("X");
                }
            }
        }

        private int y;
        /// <summary>
        /// </summary>
        public int Y
        {
            get { return y; }
            set
            {
                if (value != y)
                {
                    y = value;
                    OnPropertyChanged("Y");
                }
            }
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public class ItemBox : ItemPositionInfo
    {
        /// <summary>
        /// 
        /// </summary>
        public object Item { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ItemBox<T> : ItemPositionInfo
    {
        /// <summary>
        /// 
        /// </summary>
        public T Item { get; set; }
    }
}
