/*
 * Decides whether a track definition fits an outing by measuring the distance between their centre
 * points. The fit is accepted within a threshold that defaults to 300 metres and can be set
 * through the constructor.
 */
using System;
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.AnalysisEngine.Tracks;

public class OutingValidator : IOutingValidator
{
    private readonly Lazy<IDistanceCalculator> m_distanceCalculator;
    private readonly double m_upperThresholdDistanceInMeters;
    /// <summary>
    /// Default threshold in metres, used when the constructor is given no other value.
    /// </summary>
    private const double s_upperThresholdDistanceInMeters = 300d;

    public OutingValidator(Lazy<IDistanceCalculator> distanceCalculator, double upperThresholdDistanceInMeters = s_upperThresholdDistanceInMeters)
    {
        m_distanceCalculator = distanceCalculator.ThrowIfNull();
        m_upperThresholdDistanceInMeters = upperThresholdDistanceInMeters;
    }

    /// <summary>
    /// Validates whether the specified track definition can be applied to the specified outing.
    /// </summary>
    /// <param name="outing">The outing to validate.</param>
    /// <param name="trackDefinition">The track definition to apply to the outing.</param>
    public bool CanApplyTrackDefinitionToOuting(IOuting outing, ITrackDefinition trackDefinition)
    {
        outing.ThrowIfNull();
        trackDefinition.ThrowIfNull();

        var trackDefinitionCenterPoint = trackDefinition.CenterPoint;
        // The check fails without measuring when the definition has no centre point or the outing
        // has no GPS metrics.
        if (trackDefinitionCenterPoint is null || !outing.HasGpsMetrics()) return false;
        var outingCenterPoint = outing.CenterPoint;
        var distance = Math.Abs(m_distanceCalculator.Value.CalculateDistance(outingCenterPoint, trackDefinitionCenterPoint));
        // The bound is inclusive: 300 m passes with the default threshold, 300.1 m does not.
        return distance <= m_upperThresholdDistanceInMeters;
    }
}
