using System;

namespace GalriRa.UI.Statistics
{
    /// <summary>
    /// A row of minimum and maximum cells; disposing it stops following their changes.
    /// </summary>
    public interface IRangeStatisticsRow
        : IStatisticsRow, IDisposable
    {
    }
}
