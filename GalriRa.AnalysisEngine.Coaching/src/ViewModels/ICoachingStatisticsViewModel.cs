/*
 * Groups one channel's minimum and maximum statistic view models for both the outing and the
 * best-lap outing. Update here takes a whole unit scheme, while each child's Update takes a single
 * unit.
 */
#region Usings
using GalriRa.Tags.Schema;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public interface ICoachingStatisticsViewModel
{
    #region Public Properties
    string ChannelTag { get; }
    UnitTag? Unit { get; }

    ICoachingStatisticViewModel BestLapOutingMinStatisticViewModel { get; }
    ICoachingStatisticViewModel BestLapOutingMaxStatisticViewModel { get; }

    ICoachingStatisticViewModel OutingMinStatisticViewModel { get; }
    ICoachingStatisticViewModel OutingMaxStatisticViewModel { get; }
    #endregion

    #region Public Methods
    void Update(UnitSchemeTag unitSchemeTag);
    #endregion

}
