using System;

namespace GalriRa.UI.Statistics
{
    /// <summary>
    /// A row of single value cells; disposing it stops following their changes.
    /// </summary>
    public interface ISingleStatisticsRow
        : IStatisticsRow, IDisposable
    {
    }
}
