/*
 * Orders outings newest first by comparing CreatedTime with the arguments swapped. Null outings
 * sort after every non-null one, and two nulls compare equal.
 */
using GalriRa.DataAccess.Documents;
using System;
using System.Collections.Generic;

namespace GalriRa.Apps.Comparers;

public class ReverseChronologicalOutingComparer : Comparer<IOuting>, IReverseChronologicalOutingComparer
{
    public override int Compare(IOuting? x, IOuting? y)
    {
        if (x is null && y is null)
        {
            return 0;
        }

        if (x is null)
        {
            return 1;
        }

        if (y is null)
        {
            return -1;
        }

        // Swapping the operands reverses the order, so a later x gives a negative result and sorts
        // first.
        return y.CreatedTime.CompareTo(x.CreatedTime);
    }
}

public interface IReverseChronologicalOutingComparer : IComparer<IOuting>
{
}
