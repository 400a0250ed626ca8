/*
 * Streams and looks up GPS positions for one outing, read from a vector channel whose components
 * are latitude, longitude, altitude, heading and fix quality, with component tags resolved through
 * a lazily created aliaser. InitializeAsync must run first. It loads the vector channel, checks
 * that all five components exist, takes the finest component interval as the sampling step, and
 * loads a satellite-count channel. Until that succeeds, HasComponents stays false, range queries
 * yield nothing, point lookups return no result and the unit-tag properties throw. Every sample
 * and point lookup is gated on fix quality, except GetAnyGpsPointAtAsync. Points are built by the
 * injected factory only when the coordinates are not NaN.
 */
namespace GalriRa.AnalysisEngine.Providers.Channels;

using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

public class GpsVectorChannelDataProvider : IGpsVectorChannelDataProvider
{
    private readonly IOutingDataProvider m_outingDataProvider;
    /// <summary>
    /// Spans zero to the outing duration and is built once in the constructor. The GetOuting*
    /// methods query this range.
    /// </summary>
    private readonly ITimeRange m_outingTimeRange;
    private readonly Lazy<IChannelTagAliaser> m_channelTagAliaser;
    private readonly GpsPointWithUnitsFactory m_gpsPointFactory;
    
    /// <summary>
    /// These fields are assigned only by InitializeAsync, and only when every GPS component was
    /// found. Otherwise they keep their default values.
    /// </summary>
    private UnitTag m_latitudeUnitTag;
    private UnitTag m_longitudeUnitTag;
    private UnitTag m_altitudeUnitTag;
    private UnitTag m_headingUnitTag;
    private IVectorChannelDataProvider m_vectorChannelDataProvider;
    /// <summary>
    /// Holds whatever LoadChannelAsync returned, which may be null. It also stays null when
    /// initialization did not find all components. TryGetSatellitesAtAsync checks for both cases.
    /// </summary>
    private IChannelDataProvider m_satellitesChannelDataProvider;
    /// <summary>
    /// Sampling step passed to the vector provider for range reads. It is the smallest of the
    /// component intervals.
    /// </summary>
    private TimeSpan m_interval;

    // 1 for the most commonly used GPS, others are possible - see RMC message.
    private const int s_validGpsFix = 1;
    
    public GpsVectorChannelDataProvider(
        IOutingDataProvider outingDataProvider, 
        Lazy<IChannelTagAliaser> channelTagAliaser, 
        TimeRangeFactory timeRangeFactory,
        GpsPointWithUnitsFactory gpsPointFactory)
    {
        // The factory is only validated here and used once below. It is not kept as a field.
        _ = timeRangeFactory.ThrowIfNull(nameof(timeRangeFactory));

        _ = this.m_outingDataProvider = outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
        _ = this.m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));
        _ = this.m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
        
        // Outing.Duration is read at construction time, so the outing range does not follow any
        // later change to the outing.
        this.m_outingTimeRange = timeRangeFactory(TimeSpan.Zero, this.m_outingDataProvider.Outing.Duration);
    }

    /// <summary>
    /// Turns true only after a successful InitializeAsync. It gates the unit-tag getters and
    /// GetValuesInRangeAsync.
    /// </summary>
    public bool HasComponents { get; private set; }

    /// <summary>
    /// TryGetGpsPointWithValidFix reads these getters, so building a point requires initialization
    /// to have succeeded.
    /// </summary>
    public UnitTag LatitudeUnitTag
    {
        get
        {
            if (!this.HasComponents)
            {
                throw new InvalidOperationException(
                    $"{nameof(IGpsVectorChannelDataProvider)} has not been initialized");
            }

            return this.m_latitudeUnitTag;
        }
    }

    public UnitTag LongitudeUnitTag
    {
        get
        {
            if (!this.HasComponents)
            {
                throw new InvalidOperationException(
                    $"{nameof(IGpsVectorChannelDataProvider)} has not been initialized");
            }

            return this.m_longitudeUnitTag;
        }
    }

    public UnitTag AltitudeUnitTag
    {
        get
        {
            if (!this.HasComponents)
            {
                throw new InvalidOperationException(
                    $"{nameof(IGpsVectorChannelDataProvider)} has not been initialized");
            }

            return this.m_altitudeUnitTag;
        }
    }

    public UnitTag HeadingUnitTag
    {
        get
        {
            if (!this.HasComponents)
            {
                throw new InvalidOperationException(
                    $"{nameof(IGpsVectorChannelDataProvider)} has not been initialized");
            }

            return this.m_headingUnitTag;
        }
    }

    public async Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        var (gpsPosition, gpsComponents) = StandardVectorChannels.GpsPosition;

        var outing = this.m_outingDataProvider.Outing;

        // Select is lazy, so the aliaser's Value is created only when LoadVectorChannelAsync
        // enumerates the aliased tags.
        var aliasedChannelTags = gpsComponents.Select(
            t => this.m_channelTagAliaser.Value.GetTagOrAlias(t.Value, outing, true));
        
        // Receives both the canonical component names and their aliases. A null result means no
        // GPS vector channel was found, and the provider then stays uninitialized.
        var vectorChannel = await this.m_outingDataProvider.LoadVectorChannelAsync(
            gpsPosition.Value,
            gpsComponents.Select(i => i.Value),
            aliasedChannelTags,
            cancellationToken).ConfigureAwait(false);
        
        if (vectorChannel is not null)
        {
            var (areAllGpsComponentsPresentAndValid, interval, latitudeProvider, longitudeProvider, altitudeProvider, headingProvider) =
                ValidateAndCalculateInterval(vectorChannel.Components);

            // If any component is missing, no state changes: HasComponents stays false and the
            // vector provider field stays null.
            if (areAllGpsComponentsPresentAndValid)
            {
                this.HasComponents = areAllGpsComponentsPresentAndValid;
                this.m_latitudeUnitTag = latitudeProvider.UnitTag;
                this.m_longitudeUnitTag = longitudeProvider.UnitTag;
                this.m_altitudeUnitTag = altitudeProvider.UnitTag;
                this.m_headingUnitTag = headingProvider.UnitTag;
                this.m_vectorChannelDataProvider = vectorChannel;

                // The satellite channel is loaded only once the GPS components are valid. Its
                // result is stored without a null check.
                var satellitesChannel = await this.m_outingDataProvider.LoadChannelAsync(
                    ChannelTags.GpsSatellites.Value,
                    cancellationToken: cancellationToken).ConfigureAwait(false);
                
                this.m_satellitesChannelDataProvider = satellitesChannel;
                this.m_interval = interval;
            }
        }
    }

    public IAsyncEnumerable<(TimeSpan Time, IVectorMeasurement Measurement)> GetOutingValuesAsync(
        CancellationToken cancellationToken = default)
    {
        return this.GetValuesInRangeAsync(this.m_outingTimeRange, cancellationToken);
    }

    public IAsyncEnumerable<(TimeSpan Time, IGpsPoint GpsPoint)> GetOutingGpsPointsAsync(
        CancellationToken cancellationToken = default)
    {
        return this.GetGpsPointsInRangeAsync(this.m_outingTimeRange, cancellationToken);
    }

    public async IAsyncEnumerable<(TimeSpan Time, IVectorMeasurement Measurement)> GetValuesInRangeAsync(
        ITimeRange timeRange,
        [System.Runtime.CompilerServices.EnumeratorCancellation]
        CancellationToken cancellationToken = default)
    {
        _ = timeRange.ThrowIfNull(nameof(timeRange));
        
        if (!this.HasComponents)
        {
            yield break;
        }

        // Remembers the last sample read, whether or not its fix passed. It is used to decide
        // whether a closing sample at the range end is needed.
        var previous = (Time: default(TimeSpan), Measurement: default(IVectorMeasurement));
        
        // Samples are requested at m_interval, the finest component interval found during
        // initialization.
        await foreach (var item in this.m_vectorChannelDataProvider.GetValuesInRangeAsync(
                           timeRange,
                           this.m_interval,
                           cancellationToken).WithCancellation(cancellationToken).ConfigureAwait(false))
        {
            var fixQualityMeasurement = item.Value[ChannelTags.GpsFixQuality.Value];
            var fixQualityValue = fixQualityMeasurement.AsDouble();

            // A fix value of 0 is dropped, while 1 or higher is kept. A NaN fix value fails the
            // comparison and is also dropped.
            if (fixQualityValue >= s_validGpsFix)
            {
                yield return item;
            }

            // Updated even for rejected samples, so the end check below compares against the last
            // sample read, not the last one yielded.
            previous = item;
        }

        // A tuple still at its default values means the underlying read produced nothing, so no
        // closing sample is added to an empty range.
        if (previous.Time != default || previous.Measurement is not null)
        {
            // Example: if the last sample read was at 9 s and the range ends at 10 s, the value at
            // 10 s is fetched and yielded if its fix passes. TryGetAtAsync applies the same fix
            // rule.
            if (previous.Time != timeRange.End)
            {
                var (success, lastMeasurement) = await this.TryGetAtAsync(
                    timeRange.End, cancellationToken).ConfigureAwait(false);

                if (success)
                {
                    yield return (timeRange.End, lastMeasurement);
                }
            }
        }
    }

    /// <summary>
    /// Passes withHeading true, so samples whose heading is NaN are also skipped, even though the
    /// heading is discarded here.
    /// </summary>
    public async IAsyncEnumerable<(TimeSpan Time, IGpsPoint GpsPoint)> GetGpsPointsInRangeAsync(
        ITimeRange timeRange,
        [System.Runtime.CompilerServices.EnumeratorCancellation]
        CancellationToken cancellationToken = default)
    {
        _ = timeRange.ThrowIfNull(nameof(timeRange));

        await foreach (var (time, measurement) in this.GetValuesInRangeAsync(timeRange, cancellationToken).WithCancellation(cancellationToken).ConfigureAwait(false))
        {
            var (success, gpsPoint, _) = this.TryGetGpsPointWithValidFix(measurement, true);
            
            // Skip those which don't have a valid fix.
            if (success)
            {
                yield return (time, gpsPoint);
            }
        }
    }

    /// <summary>
    /// Same filtering as GetGpsPointsInRangeAsync. The heading from each surviving sample is also
    /// returned.
    /// </summary>
    public async IAsyncEnumerable<(TimeSpan Time, IGpsPoint GpsPoint, double Heading)> GetGpsPointsWithHeadingInRangeAsync(
        ITimeRange timeRange,
        [System.Runtime.CompilerServices.EnumeratorCancellation]
        CancellationToken cancellationToken = default)
    {
        _ = timeRange.ThrowIfNull(nameof(timeRange));

        await foreach (var (time, measurement) in this.GetValuesInRangeAsync(timeRange, cancellationToken).WithCancellation(cancellationToken).ConfigureAwait(false))
        {
            var (success, gpsPoint, heading) = this.TryGetGpsPointWithValidFix(measurement, true);
            
            // Skip those which don't have a valid fix.
            if (success)
            {
                yield return (time, gpsPoint, heading);
            }
        }
    }

    /// <summary>
    /// Applies the fix-quality rule but does not require a heading. It returns null when the fix is
    /// invalid, the provider is uninitialized, or any coordinate is NaN.
    /// </summary>
    public async Task<IGpsPoint?> GetGpsPointAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
    {
        var (success, measurement) = await this.TryGetAtAsync(time, cancellationToken).ConfigureAwait(false);
        
        IGpsPoint? gpsPoint = null;
        
        if (success)
        {
            // Cancellation is checked again after the awaited lookup and before the conversion.
            cancellationToken.ThrowIfCancellationRequested();
            
            (success, gpsPoint, _) = this.TryGetGpsPointWithValidFix(measurement!, withHeading: false);
        }

        // success is reassigned by the conversion, so NaN coordinates also produce null.
        return success ? gpsPoint : null;
    }

    /// <summary>
    /// Skips the fix-quality check, so a point comes back whenever all three coordinates are
    /// numbers.
    /// </summary>
    public async Task<IGpsPoint?> GetAnyGpsPointAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
    {
        var (success, measurement) = await this.TryGetAtAsync(time, cancellationToken, ignoreGpsFixQuality: true).ConfigureAwait(false);
        
        IGpsPoint? gpsPoint = null;
        
        if (success)
        {
            cancellationToken.ThrowIfCancellationRequested();
            
            (success, gpsPoint, _) = this.TryGetGpsPointWithValidFix(measurement!, withHeading: false);
        }

        return success ? gpsPoint : null;
    }

    /// <summary>
    /// On failure, GpsPoint is null. Heading is NaN, unless the conversion read a heading before
    /// the coordinates failed.
    /// </summary>
    public async Task<(bool Success, IGpsPoint? GpsPoint, double Heading)> TryGetGpsPointWithHeadingAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
    {
        var (success, measurement) = await this.TryGetAtAsync(time, cancellationToken).ConfigureAwait(false);
        
        IGpsPoint? gpsPoint = null;
        double heading = double.NaN;
        
        if (success)
        {
            cancellationToken.ThrowIfCancellationRequested();
            
            (success, gpsPoint, heading) = this.TryGetGpsPointWithValidFix(measurement!, withHeading: true);
        }

        return (success, gpsPoint, heading);
    }

    /// <summary>
    /// Example conversions: 12.7 becomes 12 (the cast truncates), 300 becomes 255, and NaN or -1
    /// becomes null.
    /// </summary>
    public async Task<byte?> TryGetSatellitesAtAsync(TimeSpan time, CancellationToken cancellationToken = default)
    {
        var channelDataProvider = this.m_satellitesChannelDataProvider;

        if (channelDataProvider is null)
        {
            return null;
        }
        
        var measurement = await channelDataProvider.GetValueAtAsync(time, cancellationToken).ConfigureAwait(false);
        var value = measurement.AsDouble();

        if (double.IsNaN(value) || value < 0)
        {
            return null;
        }

        // Clamps to the byte range so values of 255 and above do not overflow the cast.
        return value < 255 ? (byte)value : (byte)255;
    }

    /// <summary>
    /// Fix quality is not checked here; callers filter on it first. Latitude, longitude and
    /// altitude must be non-NaN, and the heading too when withHeading is set.
    /// </summary>
    private (bool, IGpsPoint? GpsPoint, double Heading) TryGetGpsPointWithValidFix(
        IVectorMeasurement vectorMeasurement,
        bool withHeading = false)
    {
        var success = true;

        IGpsPoint? gpsPoint = null;
        var heading = double.NaN;
        
        var latitudeValue = vectorMeasurement[ChannelTags.GpsLatitude.Value].AsDouble();
        var longitudeValue = vectorMeasurement[ChannelTags.GpsLongitude.Value].AsDouble();
        var altitudeValue = vectorMeasurement[ChannelTags.GpsAltitude.Value].AsDouble();

        if (withHeading)
        {
            heading = vectorMeasurement[ChannelTags.GpsHeading.Value].AsDouble();
            // A NaN heading makes the whole conversion fail before any point is built.
            success = !double.IsNaN(heading);
        }
            
        if (success &&
            !double.IsNaN(latitudeValue) && 
            !double.IsNaN(longitudeValue) && 
            !double.IsNaN(altitudeValue))
        {
            // Each coordinate is paired with the unit tag captured from its component during
            // initialization.
            gpsPoint = this.m_gpsPointFactory(
                latitudeValue, this.LatitudeUnitTag,
                longitudeValue, this.LongitudeUnitTag,
                altitudeValue, this.AltitudeUnitTag);
        }
        else
        {
            success = false;
        }

        return (success, gpsPoint, heading);
    }

    /// <summary>
    /// Finds the latitude, longitude, altitude and heading providers by exact tag, and confirms
    /// that a fix-quality component exists. Success also yields the smallest interval among the
    /// four position components.
    /// </summary>
    private static (bool Success, TimeSpan Interval, IChannelDataProvider Latitude, IChannelDataProvider Longitude, IChannelDataProvider Altitude, IChannelDataProvider Heading
        ) ValidateAndCalculateInterval(IEnumerable<IChannelDataProvider> vectorChannelComponents)
    {
        IChannelDataProvider? latitudeProvider = null;
        IChannelDataProvider? longitudeProvider = null;
        IChannelDataProvider? altitudeProvider = null;
        IChannelDataProvider? headingProvider = null;

        bool hasGpsFixProvider = false;

        var success = false;
        
        // The loop stops as soon as all five are seen. Before that, a repeated tag replaces the
        // earlier provider, and components after the stop are never examined.
        foreach (var component in vectorChannelComponents)
        {
            if (IsComponent(component, ChannelTags.GpsLatitude.Value))
            {
                latitudeProvider = component;
            }
            else if (IsComponent(component, ChannelTags.GpsLongitude.Value))
            {
                longitudeProvider = component;
            }
            else if (IsComponent(component, ChannelTags.GpsAltitude.Value))
            {
                altitudeProvider = component;
            }
            else if (IsComponent(component, ChannelTags.GpsHeading.Value))
            {
                headingProvider = component;
            }
            else if (IsComponent(component, ChannelTags.GpsFixQuality.Value))
            {
                hasGpsFixProvider = true;
            }

            if (latitudeProvider is not null &&
                longitudeProvider is not null &&
                altitudeProvider is not null &&
                headingProvider is not null &&
                hasGpsFixProvider)
            {
                success = true;
                break;
            }
        }

        // Stays zero when validation fails. The caller ignores it in that case.
        var interval = TimeSpan.Zero;
        
        if (success)
        {
            // Example: latitude, longitude and altitude at 100 ms and heading at 200 ms give a 100
            // ms step.
            interval = Qualefen.Data.Math.Min(
                latitudeProvider!.Interval,
                longitudeProvider!.Interval,
                altitudeProvider!.Interval,
                headingProvider!.Interval);
        }
        
        // On failure, some providers can be null despite the null-forgiving operators. The caller
        // reads them only when Success is true.
        return (success, interval, latitudeProvider!, longitudeProvider!, altitudeProvider!, headingProvider!);
    }

    /// <summary>
    /// Ordinal comparison, so the tag must match exactly, including case.
    /// </summary>
    private static bool IsComponent(IChannelDataProvider component, string tag) =>
        component.Tag.Equals(tag, StringComparison.Ordinal);

    private async Task<(bool Success, IVectorMeasurement? Measurement)> TryGetAtAsync(
        TimeSpan timespan,
        CancellationToken cancellationToken,
        bool ignoreGpsFixQuality = false)
    {
        // Null until initialization succeeds, so every point lookup fails cleanly before that.
        if (this.m_vectorChannelDataProvider is null)
        {
            return (false, null);
        }

        var measurement = await this.m_vectorChannelDataProvider.GetValueAtAsync(
            timespan, cancellationToken).ConfigureAwait(false);

        if (!ignoreGpsFixQuality && measurement is not null)
        {
            var fixQualityValue = measurement[ChannelTags.GpsFixQuality.Value].AsDouble();

            // Written as a negated comparison so that a NaN fix value also counts as invalid and
            // clears the measurement.
            if (!(fixQualityValue >= s_validGpsFix))
            {
                measurement = null;
            }
        }

        // Success simply reflects whether a measurement survived the lookup and the fix filter.
        return (measurement is not null, measurement);
    }
}
