/*
 * Estimates the size of an export for an outing over a time range, returned as a long.
 */
using GalriRa.DataAccess.Documents;
using Qualefen.Data;

namespace GalriRa.Apex.Core.Utilities;

public interface IExportSizeCalculator
{
    long CalculateAproximateSize(IOuting outing, ITimeRange timeRange);
}
