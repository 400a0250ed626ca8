/*
 * The base contract of primary time region calculators. CalculateAsync returns a whole region
 * collection from an optional track definition and, unlike the secondary calculator, takes no
 * range argument.
 */
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Providers.Outing.Datum;
using GalriRa.AnalysisEngine.Providers.Outing.Properties;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Tags;
using Qualefen.Logging;
using Qualefen.Data;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions;

public interface ITimeRegionCalculator
{
    Task<ITimeRegionCollection> CalculateAsync(
        ITrackDefinition trackDefinition = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Tells callers whether this calculator will apply a track definition.
    /// </summary>
    bool WillApplyTrackDefinition { get; }
}
