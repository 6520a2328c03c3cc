/*
 * Collection contract pairing a Comparer with AddSorted, which returns an int.
 */
using System.Collections.Generic;

namespace Wellemex.Cad
{
    public interface ISortedCollection<T>
    {
        IComparer<T> Comparer { get; }

        int AddSorted(T item);
    }
}
