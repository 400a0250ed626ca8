/*
 * Statistic cell spanning a range, holding a minimum and a maximum single cell.
 */
namespace GalriRa.UI.Statistics
{
    public interface IRangeStatisticCell
        : IStatisticCell
    {
        ISingleStatisticCell Minimum { get; }

        ISingleStatisticCell Maximum { get; }
    }
}
