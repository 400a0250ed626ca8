/*
 * Delegate wrapping an object comparer in a sort descriptor.
 */
using System.Collections.Generic;

namespace GalriRa.UI.Sorting
{
    public delegate IComparerSortDescriptor ComparerSortDescriptorFactory(
        IComparer<object> comparer);
}
