/*
 * Translates between this library's SortOrder and the Syncfusion ListSortDirection through two
 * lookup tables that mirror each other: Ascending maps to Ascending and Descending to Descending.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Maui.DataSource;

namespace GalriRa.UI.Sorting;
internal static class SortOrderExtensions
{
    private static readonly Dictionary<SortOrder, ListSortDirection> s_sortOrderToListSortDirection = new()
    {
        { SortOrder.Ascending, ListSortDirection.Ascending },
        { SortOrder.Descending, ListSortDirection.Descending },
    };

    private static readonly Dictionary<ListSortDirection, SortOrder> s_listSortDirectionToSortOrder = new()
    {
        { ListSortDirection.Ascending, SortOrder.Ascending },
        { ListSortDirection.Descending, SortOrder.Descending }
    };    

    internal static ListSortDirection ToSyncFusion(this SortOrder sortOrder)
    {
        // Any value absent from the table throws ArgumentException naming the parameter rather
        // than falling back to a default, for example an integer cast to SortOrder.
        if (!s_sortOrderToListSortDirection.TryGetValue(sortOrder, out var result))
        {
            throw new ArgumentException(@"Invalid value of ", nameof(sortOrder));
        }
        return result;
    }
    
    internal static SortOrder ToSortOrder(this ListSortDirection listSortDirection)
    {
        // The reverse lookup keeps the same rule, so an unmapped direction also throws.
        if (!s_listSortDirectionToSortOrder.TryGetValue(listSortDirection, out var result))
        {
            throw new ArgumentException(@"Invalid value of ", nameof(listSortDirection));
        }
        return result;
    }
}
