/*
 * Presents one coaching statistic in a chosen display unit. The constructor reads the raw value
 * once as a double. Each Update call converts that value from the statistic's own unit to the
 * requested unit through the units database service, then publishes it through Value, which raises
 * change notification. A NaN raw value gives a null Value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;
using Qualefen.Presentation;
using Qualefen.Services;
using Qualefen.Threading;
using Qualefen.Attributes;

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

[SuppressMessage("Design", "CA1001:Types that have disposable fields should themselves be disposable", Justification = "View models are disposable")]
public class CoachingStatisticViewModel : NotificationObject, ICoachingStatisticViewModel
{
    #region Fields

    private readonly CoachingStatistic m_coachingStatistic;
    private readonly IUnitsDatabaseService m_unitsDatabaseService;
    /// <summary>
    /// Cached once, so a unit change only needs a conversion and never re-reads the statistic.
    /// </summary>
    private readonly double m_statisticValue;

    private double? m_value;

    #endregion

    #region Constructors and destructors

    public CoachingStatisticViewModel(
        CoachingStatistic coachingStatistic,
        IUnitsDatabaseService unitsDatabaseService,
        [ValidatedNotNull] Lazy<IDispatcher> dispatcher)
        : base(dispatcher)
    {
        m_coachingStatistic = coachingStatistic.ThrowIfNull();

        m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull();

        m_statisticValue = coachingStatistic.Value.AsDouble();
    }

    #endregion

    #region ICoachingStatisticViewModel Members

    public double? Value
    {
        get => m_value;
        private set => SetProperty(ref m_value, value);
    }

    /// <summary>
    /// Passes the statistic's location straight through, and it is null when the statistic carries
    /// no point.
    /// </summary>
    public IGpsPoint? Point => m_coachingStatistic.PointOfOccurrence;

    public void Update(UnitTag? unit)
    {
        // NaN is treated as "no value": Value becomes null instead of a converted NaN, so the view
        // can tell a missing statistic from a real number.
        double? value = null;
        if (!double.IsNaN(m_statisticValue))
        {
            value = m_unitsDatabaseService.Convert(m_statisticValue, m_coachingStatistic.Unit, unit);
        }

        Value = value;
    }

    #endregion
}
