/*
 * Position a joined item gets from CollectionJoiner: X is its index inside its source list, Y is
 * that list's index.
 */
using System.ComponentModel;
using Lobster.Components;

namespace Lobster.Components.Collections.Joiner
{
    public interface IItemPositionInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// </summary>
        int X { get; set; }

        /// <summary>
        /// </summary>
        int Y { get; set; }
    }
}
