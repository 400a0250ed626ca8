/*
 * Base statistic cell with a settable dimmed flag.
 */
namespace GalriRa.UI.Statistics
{
    public interface IStatisticCell
    {
        bool IsDimmed { get; set; }
    }
}
