using System;

namespace GalriRa.AnalysisEngine
{
    /// <summary>
    /// Keeps the comparison spans in step with the datum span (range, sub-range, cursor and data
    /// domain) for as long as it is not disposed.
    /// </summary>
    public interface IComparisonSynchronizer : IDisposable
    {
    }
}
