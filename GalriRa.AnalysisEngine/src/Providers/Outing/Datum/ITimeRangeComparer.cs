using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum
{
    /// <summary>
    /// Orders time ranges by their end, for use as the comparer of a sorted list.
    /// </summary>
    public interface ITimeRangeComparer : IComparer<ITimeRange>
    {
    }
}
