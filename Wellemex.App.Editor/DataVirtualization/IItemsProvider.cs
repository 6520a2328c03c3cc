using System.Collections.Generic;

namespace Wellemex.App.Editor.DataVirtualization
{
    /// <summary>
    /// Provides information about a list.
    /// </summary>
    public interface IItemsProvider<T>
    {
        /// <summary>
        /// Fetches the total number of items available.
        /// </summary>
        int FetchCount();

        /// <summary>
        /// Position of an item in the full list.
        /// </summary>
        int IndexOf(T item);

        /// <summary>
        /// Fetches a range of items.
        /// </summary>
        /// <param name="startIndex">The start index</param>
        /// <param name="count">The number of items to fetch</param>
        IList<T> FetchRange(int startIndex, int count);

        /// <summary>
        /// Editing members change the underlying list; FetchCount and indices must reflect them
        /// afterwards.
        /// </summary>
        void Add(T item);
        void Insert(int index, T item);
        void Update(int index, T item);
        void RemoveAt(int index);
    }
}
