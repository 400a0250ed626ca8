/*
 * The central point of data access for one outing. It exposes the outing's creation time, duration
 * and record, plus the observable applied track and primary time regions. It has async loaders for
 * properties, event groups, channels, vector channels, statistics and secondary time regions. The
 * TryLoad methods return a success flag with the property instead of a bare value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public interface IOutingDataProvider
{
    DateTime CreatedTime { get; }

    TimeSpan Duration { get; }

    IOuting Outing { get; }

    IReadOnlyNotifiableValue<ITrackDefinition> Track { get; }
    /// <summary>
    /// Paired with the FailedToApplyTrackDefinition event, whose argument is a track definition.
    /// </summary>
    bool HasFailedToApplyTrackDefinition { get; }
    event EventHandler<ITrackDefinition> FailedToApplyTrackDefinition;
    IReadOnlyNotifiableValue<ITimeRegionCollection> PrimaryTimeRegions { get; }

    /// <summary>
    /// Browsable(false) hides this plain collection from property grids. Beside it sits the
    /// notifiable PrimaryTimeRegions.
    /// </summary>
    [Browsable(false)]
    ITimeRegionCollection OutingPrimaryTimeRegions { get; }

    public Task InitializeAsync(CancellationToken cancellationToken = default(CancellationToken));

    public ValueTask<(bool, IOutingProperty)> TryLoadOutingPropertyAsync(
        string tag,
        CancellationToken cancellationToken = default(CancellationToken));

    /// <summary>
    /// The generic overload returns a typed property. Both overloads return a success flag with the
    /// property.
    /// </summary>
    public ValueTask<(bool, IOutingProperty<T>)> TryLoadOutingPropertyAsync<T>(
        string tag,
        CancellationToken cancellationToken = default(CancellationToken));

    IAsyncEnumerable<IOutingProperty> LoadOutingPropertiesAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// This overload loads only the properties whose tags are given.
    /// </summary>
    IAsyncEnumerable<IOutingProperty> LoadOutingPropertiesAsync(
        IEnumerable<string> tags,
        CancellationToken cancellationToken = default);

    ValueTask<IEventsProvider> LoadEventGroupAsync(string tag, CancellationToken cancellationToken = default);

    /// <summary>
    /// aliasedTag is optional and defaults to null.
    /// </summary>
    ValueTask<IChannelDataProvider> LoadChannelAsync(
        string tag,
        string aliasedTag = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Builds one vector channel from several channel tags. The aliased tags are optional.
    /// </summary>
    ValueTask<IVectorChannelDataProvider> LoadVectorChannelAsync(
        string vectorChannelTag,
        IEnumerable<string> channelTags,
        IEnumerable<string> aliasedChannelTags = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike the other loaders here, this one gives its cancellation token no default.
    /// </summary>
    Task<IStatisticProvider> LoadStatisticProviderAsync(
        IStatisticDescriptor descriptor,
        CancellationToken cancellationToken);

    ValueTask<ITimeRegionCollection> GetSecondaryTimeRegionsAsync(
        ITimeRange range,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes a track definition and the previous range, and returns a time range asynchronously.
    /// </summary>
    Task<ITimeRange> UpdateAndGetBestActiveTimeRegionMatchAsync(
        ITrackDefinition trackDefinition,
        ITimeRange previousRange,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// These two answer whether this provider holds a given outing and whether it shares another
    /// provider's track.
    /// </summary>
    bool ContainsOuting(IOuting outing);
    bool HasSameTrackAs(IOutingDataProvider other);
}
