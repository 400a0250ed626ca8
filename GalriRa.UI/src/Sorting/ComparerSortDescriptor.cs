/*
 * Wraps a non-null object comparer in a Syncfusion SortDescriptor. Both that same comparer and the
 * Syncfusion descriptor itself are exposed.
 */
using Qualefen.Extensions;
using Syncfusion.Maui.DataSource;
using System.Collections.Generic;
using SystemSortDescriptor = Syncfusion.Maui.DataSource.SortDescriptor;

namespace GalriRa.UI.Sorting;

public class ComparerSortDescriptor : IComparerSortDescriptor
{
    public ComparerSortDescriptor(IComparer<object> comparer)
    {
        comparer.ThrowIfNull();

        SyncFusionSortDescriptor = new SystemSortDescriptor
        {
            Comparer = comparer,
        };
    }

    public IComparer<object> Comparer => SyncFusionSortDescriptor.Comparer;

    public SystemSortDescriptor SyncFusionSortDescriptor { get; }
}
