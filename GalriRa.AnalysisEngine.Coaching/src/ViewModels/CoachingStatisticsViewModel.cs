/*
 * Groups up to four statistic view models for one channel: the minimum and maximum over the
 * outing, and over the best-lap outing. It keeps all of them in the display unit that the channel
 * metadata picks for the current unit scheme. The constructor builds a child through the factory
 * only for each statistic that is present, and leaves the matching property null otherwise. It
 * then calls Update once, so Unit and every child start out converted. Later Update calls with
 * another scheme resolve the unit again and push it to each child that exists.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Data;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Presentation;
using Qualefen.Threading;
using Qualefen.Attributes;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

[SuppressMessage("Design", "CA1001:Types that have disposable fields should themselves be disposable", Justification = "View models are disposable")]
public class CoachingStatisticsViewModel : NotificationObject, ICoachingStatisticsViewModel
{
    #region Fields

    private readonly IChannelMetadata m_channelMetadata;

    private UnitTag? m_unit;

    #endregion

    #region Constructors and destructors

    public CoachingStatisticsViewModel(
        OutingsCoachingStatistics outingsCoachingStatistics,
        IChannelMetadata channelMetadata,
        UnitSchemeTag unitSchemeTag,
        CoachingStatisticViewModelFactory coachingStatisticViewModelFactory,
        [ValidatedNotNull] Lazy<IDispatcher> dispatcher)
        : base(dispatcher)
    {
        outingsCoachingStatistics.ThrowIfNull();
        coachingStatisticViewModelFactory.ThrowIfNull();

        m_channelMetadata = channelMetadata.ThrowIfNull();

        // A missing minimum or maximum leaves its property null rather than creating a view model
        // with no statistic behind it.
        if (outingsCoachingStatistics.OutingStatistics.Minimum != null)
        {
            OutingMinStatisticViewModel = coachingStatisticViewModelFactory.Invoke(outingsCoachingStatistics.OutingStatistics.Minimum, channelMetadata);
        }

        if (outingsCoachingStatistics.OutingStatistics.Maximum != null)
        {
            OutingMaxStatisticViewModel = coachingStatisticViewModelFactory.Invoke(outingsCoachingStatistics.OutingStatistics.Maximum, channelMetadata);
        }

        if (outingsCoachingStatistics.BestLapOutingStatistics.Minimum != null)
        {
            BestLapOutingMinStatisticViewModel = coachingStatisticViewModelFactory.Invoke(outingsCoachingStatistics.BestLapOutingStatistics.Minimum, channelMetadata);
        }

        if (outingsCoachingStatistics.BestLapOutingStatistics.Maximum != null)
        {
            BestLapOutingMaxStatisticViewModel = coachingStatisticViewModelFactory.Invoke(outingsCoachingStatistics.BestLapOutingStatistics.Maximum, channelMetadata);
        }

        // This must run after the children are created: the properties are null before that, so an
        // earlier call would skip them and leave their Value unset.
        Update(unitSchemeTag);
    }

    #endregion

    #region ICoachingStatisticsViewModel Members

    public string ChannelTag => m_channelMetadata.Tag;

    public UnitTag? Unit
    {
        get => m_unit;
        private set => SetProperty(ref m_unit, value);
    }

    public ICoachingStatisticViewModel? OutingMinStatisticViewModel { get; }

    public ICoachingStatisticViewModel? OutingMaxStatisticViewModel { get; }

    public ICoachingStatisticViewModel? BestLapOutingMinStatisticViewModel { get; }

    public ICoachingStatisticViewModel? BestLapOutingMaxStatisticViewModel { get; }

    public void Update(UnitSchemeTag unitSchemeTag)
    {
        // The channel metadata decides the concrete unit for a scheme, and the result may be null,
        // which is passed on to the children unchanged.
        var unit = m_channelMetadata.GetUnitFor(unitSchemeTag);

        Unit = unit;

        // The null-conditional calls skip the statistics that were absent at construction.
        OutingMinStatisticViewModel?.Update(unit);
        OutingMaxStatisticViewModel?.Update(unit);
        BestLapOutingMinStatisticViewModel?.Update(unit);
        BestLapOutingMaxStatisticViewModel?.Update(unit);
    }

    #endregion
}
