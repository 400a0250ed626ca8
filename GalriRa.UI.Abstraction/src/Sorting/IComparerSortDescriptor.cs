/*
 * Sort descriptor that orders items with a supplied comparer.
 */
using System.Collections.Generic;

namespace GalriRa.UI.Sorting
{
    public interface IComparerSortDescriptor
        : ISortDescriptor
    {
        IComparer<object> Comparer { get; }
    }
}
