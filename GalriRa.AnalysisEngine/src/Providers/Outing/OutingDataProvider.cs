/*
 * Gives one outing on-demand access to its properties, event groups, scalar and vector channels,
 * statistics and time regions. Each kind of result is memoized in a keyed cache, so repeated
 * requests for the same tag or descriptor share one provider. Lookups try the outing's stored data
 * first and fall back to calculated or math sources: the calculated property generator, the math
 * event group store and the math channel store. Collaborators whose factories receive this
 * instance are wrapped in Lazy, so they are built on first use rather than during construction.
 * Track changes and primary time region updates run under one per-instance semaphore.
 */
using Autofac;
using GalriRa.AnalysisEngine.Extensions;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.TimeRegions;
using GalriRa.AnalysisEngine.TimeRegions.Collections;
using System.Linq;
using GalriRa.AnalysisEngine.Generators;
using GalriRa.AnalysisEngine.MathChannels;
using GalriRa.AnalysisEngine.MathEvents;

namespace GalriRa.AnalysisEngine.Providers.Outing;

/// <summary>
/// Implements IOutingDataProvider for the single outing passed to the constructor.
/// </summary>
public class OutingDataProvider : IOutingDataProvider
{
    /// <summary>
    /// Caches channel providers keyed by the requested tag, not the aliased tag the data is read
    /// from.
    /// </summary>
    private readonly Lazy<IConcurrentWeakReferenceCache<string, IChannelDataProvider>> m_channelDataProviderCache;
    private readonly Lazy<IConcurrentWeakReferenceCache<string, IVectorChannelDataProvider>>
        m_vectorChannelDataProviderCache;

    private readonly Lazy<IConcurrentWeakReferenceCache<string, IOutingProperty>> m_outingPropertyCache;
    private readonly Lazy<IConcurrentWeakReferenceCache<string, IEventsProvider>> m_eventsProviderCache;
    /// <summary>
    /// Hands out a lock per statistic descriptor, so concurrent requests for the same descriptor
    /// build at most one provider at a time.
    /// </summary>
    private readonly Lazy<ISemaphoreRepository<IStatisticDescriptor>> m_statisticsSemaphoreRepository;
    private readonly Lazy<IChannelBlockDataProviderRepositoryCache> m_channelBlockDataProviderRepositoryCache;
    private readonly IStatisticProviderCache m_statisticProviderCache;
    private readonly FileEventsProviderFactory m_eventsProviderFactory;
    private readonly ChannelDataProviderFactory m_channelDataProviderFactory;
    private readonly VectorChannelDataProviderFactory m_vectorChannelDataProviderFactory;
    private readonly IStatisticProviderFactory m_statisticProviderFactory;
    private readonly IAnalysisDataProvider m_analysisDataProvider;
    private readonly Lazy<ICalculatedOutingPropertyGenerator> m_calculatedOutingPropertyGenerator;
    private readonly Lazy<IMathChannelStore> m_mathChannelStore;
    private readonly Lazy<IMathEventGroupStore> m_mathEventGroupStore;
    private readonly Lazy<IOutingGpsMetricsCalculator> m_outingGpsMetricsCalculator;
    private readonly Lazy<IPrimaryTimeRegionCollection> m_primaryTimeRegionCollection;
    private readonly Lazy<ISecondaryTimeRegionsRepository> m_secondaryTimeRegionsRepository;
    /// <summary>
    /// Holds the current track definition, which is the constructor argument until
    /// UpdateAndGetBestActiveTimeRegionMatchAsync replaces it.
    /// </summary>
    private readonly INotifiableValue<ITrackDefinition> m_track;
    /// <summary>
    /// Serializes primary time region updates together with the track change and failure flag they
    /// produce.
    /// </summary>
    private readonly ISemaphoreSlim m_trackAndTimeRegionsSemaphore;

    /// <summary>
    /// Stores and null-checks every dependency except analysisDataProvider and trackDefinition,
    /// which may be null. analysisDataProvider is handed unchanged to every channel provider this
    /// instance creates.
    /// </summary>
    [Obsolete("This class should be instantiated via AutoFac.")]
    public OutingDataProvider(IOuting outing,
        Lazy<IConcurrentWeakReferenceCache<string, IOutingProperty>> outingPropertyCache,
        FileEventsProviderFactory eventsProviderFactory,
        Lazy<IConcurrentWeakReferenceCache<string, IEventsProvider>> eventsProviderCache,
        ChannelDataProviderFactory channelDataProviderFactory,
        Lazy<IConcurrentWeakReferenceCache<string, IChannelDataProvider>> channelDataProviderCache,
        VectorChannelDataProviderFactory vectorChannelDataProviderFactory,
        Lazy<IConcurrentWeakReferenceCache<string, IVectorChannelDataProvider>> vectorChannelDataProviderCache,
        ChannelBlockDataProviderRepositoryCacheFactory channelBlockDataProviderRepositoryCacheFactory,
        Lazy<ISemaphoreRepository<IStatisticDescriptor>> statisticsSemaphoreRepository,
        IStatisticProviderFactory statisticProviderFactory,
        Func<ISemaphoreSlim> semaphoreFactory,
        Lazy<IMathChannelStore> mathChannelStore,
        Lazy<IMathEventGroupStore> mathEventGroupStore,
        OutingGpsMetricsCalculatorFactory outingGpsMetricsCalculatorFactory,
        PrimaryTimeRegionCollectionFactory primaryTimeRegionCollectionFactory,
        SecondaryTimeRegionsRepositoryFactory secondaryTimeRegionsRepositoryFactory,
        INotifiableValueFactory notifiableValueFactory,
        CalculatedOutingPropertyGeneratorFactory calculatedOutingPropertyGeneratorFactory,
        IStatisticProviderCache statisticProviderCache,
        IAnalysisDataProvider? analysisDataProvider = null,
        ITrackDefinition? trackDefinition = null)
    {
        // These factories are only captured in lambdas, so they are checked here; otherwise a null
        // factory would surface as a NullReferenceException on the first Lazy access instead of an
        // argument error at construction.
        _ = channelBlockDataProviderRepositoryCacheFactory.ThrowIfNull(nameof(channelBlockDataProviderRepositoryCacheFactory));
        _ = outingGpsMetricsCalculatorFactory.ThrowIfNull(nameof(outingGpsMetricsCalculatorFactory));
        _ = primaryTimeRegionCollectionFactory.ThrowIfNull(nameof(primaryTimeRegionCollectionFactory));
        _ = secondaryTimeRegionsRepositoryFactory.ThrowIfNull(nameof(secondaryTimeRegionsRepositoryFactory));
        _ = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
        _ = calculatedOutingPropertyGeneratorFactory.ThrowIfNull(nameof(calculatedOutingPropertyGeneratorFactory));

        Outing = outing.ThrowIfNull(nameof(outing));
        // The factory receives this, so it is deferred until first use, when construction has
        // finished. Lazy<T> built from just a delegate is already thread-safe in
        // ExecutionAndPublication mode.
        m_channelBlockDataProviderRepositoryCache =
            new Lazy<IChannelBlockDataProviderRepositoryCache>(() =>
                channelBlockDataProviderRepositoryCacheFactory(this));
        m_eventsProviderFactory = eventsProviderFactory.ThrowIfNull(nameof(eventsProviderFactory));
        m_channelDataProviderFactory = channelDataProviderFactory.ThrowIfNull(nameof(channelDataProviderFactory));
        m_vectorChannelDataProviderFactory = vectorChannelDataProviderFactory.ThrowIfNull(nameof(vectorChannelDataProviderFactory));
        m_statisticsSemaphoreRepository = statisticsSemaphoreRepository.ThrowIfNull(nameof(statisticsSemaphoreRepository));
        m_statisticProviderFactory = statisticProviderFactory.ThrowIfNull(nameof(statisticProviderFactory));
        m_mathChannelStore = mathChannelStore.ThrowIfNull(nameof(mathChannelStore));
        m_mathEventGroupStore = mathEventGroupStore.ThrowIfNull(nameof(mathEventGroupStore));
        m_channelDataProviderCache = channelDataProviderCache.ThrowIfNull(nameof(channelDataProviderCache));
        m_vectorChannelDataProviderCache = vectorChannelDataProviderCache.ThrowIfNull(nameof(vectorChannelDataProviderCache));
        m_outingPropertyCache = outingPropertyCache.ThrowIfNull(nameof(outingPropertyCache));
        m_eventsProviderCache = eventsProviderCache.ThrowIfNull(nameof(eventsProviderCache));
        m_statisticProviderCache = statisticProviderCache.ThrowIfNull(nameof(statisticProviderCache));
        m_analysisDataProvider = analysisDataProvider;
        
        // ExecutionAndPublication runs each factory at most once, even when several threads touch
        // Value at the same time, so every caller shares one generator, calculator and collection.
        m_calculatedOutingPropertyGenerator =
            new Lazy<ICalculatedOutingPropertyGenerator>(() => calculatedOutingPropertyGeneratorFactory(this),
                LazyThreadSafetyMode.ExecutionAndPublication);
        
        m_outingGpsMetricsCalculator =
            new Lazy<IOutingGpsMetricsCalculator>(() => outingGpsMetricsCalculatorFactory(this),
                LazyThreadSafetyMode.ExecutionAndPublication);

        m_primaryTimeRegionCollection =
            new Lazy<IPrimaryTimeRegionCollection>(() => primaryTimeRegionCollectionFactory(this),
                LazyThreadSafetyMode.ExecutionAndPublication);

        m_secondaryTimeRegionsRepository =
            new Lazy<ISecondaryTimeRegionsRepository>(() => secondaryTimeRegionsRepositoryFactory(this),
                LazyThreadSafetyMode.ExecutionAndPublication);

        // The notifiable value may start out holding null when no track definition was supplied.
        m_track = notifiableValueFactory.Create(trackDefinition);

        // The semaphore is created eagerly, once per instance, so every call to the update method
        // contends on the same lock.
        m_trackAndTimeRegionsSemaphore = semaphoreFactory.ThrowIfNull(nameof(semaphoreFactory)).Invoke();
    }

    public DateTime CreatedTime => Outing.CreatedTime;
    public TimeSpan Duration => Outing.Duration;
    public IOuting Outing { get; }

    public IReadOnlyNotifiableValue<ITrackDefinition> Track => m_track;

    /// <summary>
    /// Reflects only the most recent call to UpdateAndGetBestActiveTimeRegionMatchAsync; it stays
    /// false until that method runs.
    /// </summary>
    public bool HasFailedToApplyTrackDefinition { get; private set; }

    public event EventHandler<ITrackDefinition>? FailedToApplyTrackDefinition;

    /// <summary>
    /// Reading this property creates the primary time region collection if it does not exist yet.
    /// </summary>
    public IReadOnlyNotifiableValue<ITimeRegionCollection> PrimaryTimeRegions =>
        m_primaryTimeRegionCollection.Value.ActiveTimeRegions;

    [Browsable(false)]
    public ITimeRegionCollection OutingPrimaryTimeRegions => m_primaryTimeRegionCollection.Value.OutingTimeRegions;

    /// <summary>
    /// Runs two steps in sequence. GPS metrics are calculated and persisted first, then the primary
    /// time regions are initialized with whatever Track.Value holds at that moment.
    /// </summary>
    public async Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        await m_outingGpsMetricsCalculator.Value.TryCalculateAndPersistAsync(cancellationToken).ConfigureAwait(false);
        await m_primaryTimeRegionCollection.Value.InitializeAsync(Track.Value, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Looks in the outing's stored properties first. On a miss it asks the calculated property
    /// generator, which also persists what it produces. The whole lookup runs inside the cache's
    /// add delegate, keyed by tag.
    /// </summary>
    public async ValueTask<(bool, IOutingProperty?)> TryLoadOutingPropertyAsync(string tag,
        CancellationToken cancellationToken = default)
    {
        _ = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
        var result =
            await m_outingPropertyCache.Value.GetOrAddAsync(tag, async () =>
                    {
                        var (canGet, property) = Outing.OutingProperties.TryGet(tag);
                        if (!canGet)
                        {
                            (_, property) = await m_calculatedOutingPropertyGenerator.Value
                                .TryGetAndPersistForAsync(tag, cancellationToken)
                                .ConfigureAwait(false);
                        }

                        return property;
                    },
                    treatNullValueAsAddition: false)
                .ConfigureAwait(false);


        // A null from the cache means neither source had the tag, which gives (false, null).
        return (result is not null, result);
    }

    /// <summary>
    /// Shares the untyped overload's cache keyed only by tag, so a property first loaded untyped is
    /// returned here too. A missing tag returns (false, null). A property that does not implement
    /// IOutingProperty&lt;T&gt; for the requested T throws instead of returning false.
    /// </summary>
    public async ValueTask<(bool, IOutingProperty<T>?)> TryLoadOutingPropertyAsync<T>(string tag,
        CancellationToken cancellationToken = default)
    {
        _ = tag.ThrowIfNullOrWhiteSpace(nameof(tag));

        var result = await m_outingPropertyCache.Value.GetOrAddAsync(tag, async () =>
                {
                    var (canGet, outingProperty) = Outing.OutingProperties.TryGet(tag);
                    if (!canGet)
                    {
                        (_, outingProperty) = await m_calculatedOutingPropertyGenerator.Value
                            .TryGetAndPersistForAsync(tag, cancellationToken).ConfigureAwait(false);
                    }

                    return outingProperty;
                },
                treatNullValueAsAddition: false)
            .ConfigureAwait(false);

        if (result is null)
        {
            return (false, null);
        }

        if (result is IOutingProperty<T> typedOutingProperty)
        {
            return (true, typedOutingProperty);
        }

        // The message includes the property's DataType, so the caller can see which T was
        // expected.
        throw new InvalidCastException(
            $"Failed to cast outingProperty to {nameof(IOutingProperty)}<{typeof(T)}>, have you specified the wrong type for the given {nameof(tag)} when calling {nameof(TryLoadOutingPropertyAsync)}<{typeof(T)}>?\n" +
            $"Type of outingProperty.{nameof(result.DataType)}: {result.DataType}");
    }

    /// <summary>
    /// Loads every property the outing could offer. The HashSet merges stored and calculable tags,
    /// so a tag present in both is loaded once; reading Tags creates the generator if needed.
    /// </summary>
    public IAsyncEnumerable<IOutingProperty> LoadOutingPropertiesAsync(
        CancellationToken cancellationToken = default)
    {
        var tags = new HashSet<string>(Outing.OutingProperties.Keys);
        tags.UnionWith(m_calculatedOutingPropertyGenerator.Value.Tags);
        return LoadOutingPropertiesAsync(tags, cancellationToken);
    }

    /// <summary>
    /// Tags are loaded one at a time in the caller's order, and tags that resolve to nothing are
    /// skipped silently. A tag repeated in the input is yielded once per occurrence.
    /// </summary>
    public async IAsyncEnumerable<IOutingProperty> LoadOutingPropertiesAsync(IEnumerable<string> tags,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        _ = tags.ThrowIfNull(nameof(tags));
        foreach (var tag in tags)
        {
            var (found, outingProperty) = await TryLoadOutingPropertyAsync(tag, cancellationToken).ConfigureAwait(false);

            if (!found)
            {
                continue;
            }

            // found is true only when the property is non-null, so the null-forgiving operator
            // holds here.
            yield return outingProperty!;
        }
    }

    /// <summary>
    /// A stored event group is wrapped by the file events provider factory; otherwise the math
    /// event group store builds it, receiving this provider. The result is cached per tag in the
    /// events provider cache.
    /// </summary>
    public ValueTask<IEventsProvider> LoadEventGroupAsync(string tag,
        CancellationToken cancellationToken = default)
    {
        _ = tag.ThrowIfNullOrWhiteSpace(nameof(tag));

        return m_eventsProviderCache.Value.GetOrAddAsync(tag, async () =>
        {
            var (canGet, eventGroup) = Outing.EventGroups.TryGet(tag);

            if (canGet)
            {
                return m_eventsProviderFactory(eventGroup!);
            }

            var eventsProvider = await m_mathEventGroupStore.Value.GetEventGroupAsync(tag, this, cancellationToken).ConfigureAwait(false);

            return eventsProvider;
        }, treatNullValueAsAddition: false);
    }

    /// <summary>
    /// Caches under tag but reads data under aliasedTag. For example, LoadChannelAsync("Speed",
    /// "GPS Speed") stores the provider built from "GPS Speed" under "Speed". A later call for
    /// "Speed" with any alias then gets that cached provider.
    /// </summary>
    public async ValueTask<IChannelDataProvider?> LoadChannelAsync(string tag, string? aliasedTag = null,
        CancellationToken cancellationToken = default)
    {
        _ = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
        
        // A null, empty or whitespace alias means the channel is read under its own tag.
        if (string.IsNullOrWhiteSpace(aliasedTag))
        {
            aliasedTag = tag;
        }

        var result = await m_channelDataProviderCache.Value.GetOrAddAsync(tag, async () =>
        {
            IChannelDataProvider? channelDataProvider = default(IChannelDataProvider);
            var (channel, channelBlockDataProviderRepository) =
                await CreateChannelBlockDataProviderRepositoryAsync(aliasedTag!, cancellationToken)
                    .ConfigureAwait(false);

            // Both the channel and its block repository must exist; otherwise the delegate yields
            // null and the method returns null.
            if (channel is not null && channelBlockDataProviderRepository is not null)
            {
                // The provider's element type comes from the channel's calibrated data type,
                // converted to a System type.
                channelDataProvider = m_channelDataProviderFactory.Invoke(channel.CalibratedDataType.ToSystemDataType(),
                    tag, channel, channelBlockDataProviderRepository, m_analysisDataProvider);
            }

            return channelDataProvider;
        }, treatNullValueAsAddition: false).ConfigureAwait(false);
        
        return result;
    }

    /// <summary>
    /// Builds a vector channel from component channels, cached under vectorChannelTag alone. Each
    /// component is loaded through LoadChannelAsync, so components also land in the scalar channel
    /// cache.
    /// </summary>
    public async ValueTask<IVectorChannelDataProvider?> LoadVectorChannelAsync(string vectorChannelTag,
        IEnumerable<string> channelTags, IEnumerable<string>? aliasedChannelTags = default,
        CancellationToken cancellationToken = default)
    {
        _ = vectorChannelTag.ThrowIfNullOrWhiteSpace(nameof(vectorChannelTag));
        _ = channelTags.ThrowIfNull(nameof(channelTags));

        var channelTagsCount = 0;
        // Enumerates channelTags once to reject blank entries and count them, before any loading
        // starts.
        foreach (var tag in channelTags)
        {
            if (string.IsNullOrWhiteSpace(tag))
            {
                throw new ArgumentException($"{nameof(channelTags)} contains a value that is null, empty or whitespace.",
                    nameof(channelTags));
            }

            channelTagsCount++;
        }

        // Without aliases, each component is read under its own tag. Supplied aliases are paired
        // by position, so their count must equal the tag count.
        if (aliasedChannelTags is null)
        {
            aliasedChannelTags = channelTags;
        }
        else if (channelTagsCount != aliasedChannelTags.Count())
        {
            throw new ArgumentOutOfRangeException(nameof(aliasedChannelTags), $"Must have exactly {channelTagsCount} entries.");
        }

        var result = await m_vectorChannelDataProviderCache.Value.GetOrAddAsync(vectorChannelTag, async () =>
        {
            IVectorChannelDataProvider? vectorChannelDataProvider = default(IVectorChannelDataProvider);
            var channelDataProviders = new List<IChannelDataProvider>();
            // Components are paired with aliases by index. A component that fails to load is
            // dropped rather than left as a gap. For tags [X, Y, Z] where Y cannot be loaded, the
            // vector holds [X, Z].
            for (var i = 0; i < channelTagsCount; i++)
            {
                var tag = channelTags.ElementAt(i);
                var aliasedTag = aliasedChannelTags.ElementAt(i);
                var channelDataProvider = await LoadChannelAsync(tag, aliasedTag, cancellationToken)
                    .ConfigureAwait(false);

                if (channelDataProvider is not null)
                {
                    channelDataProviders.Add(channelDataProvider);
                }
            }
            
            // The vector provider is created only when at least one component loaded; otherwise
            // null is returned.
            if (channelDataProviders.Count > 0)
            {
                vectorChannelDataProvider = m_vectorChannelDataProviderFactory(vectorChannelTag, channelDataProviders);
            }
            
            return vectorChannelDataProvider;
        }, treatNullValueAsAddition: false).ConfigureAwait(false);

        return result;
    }

    /// <summary>
    /// Holds the descriptor's lock while checking the statistic cache and, on a miss, loading the
    /// source channels and creating the provider. A second caller for the same descriptor waits and
    /// then finds the cached result.
    /// </summary>
    public async Task<IStatisticProvider?> LoadStatisticProviderAsync(IStatisticDescriptor descriptor,
        CancellationToken cancellationToken)
    {
        _ = descriptor.ThrowIfNull(nameof(descriptor));

        IStatisticProvider? result;

        using (await m_statisticsSemaphoreRepository.Value.EnterAsync(descriptor, cancellationToken)
                   .ConfigureAwait(false))
        {
            if (!m_statisticProviderCache.TryGetValue(descriptor, out result))
            {
                var sourceChannelTags = descriptor.SourceChannelTags;
                // Count() only sizes the task list. The loop below enumerates SourceChannelTags
                // again.
                var channelDataProviderTasks = new List<Task<IChannelDataProvider?>>(sourceChannelTags.Count());

                foreach (var channelTag in sourceChannelTags)
                {
                    // Each source tag is used as its own alias. The loads are started together and
                    // awaited with Task.WhenAll, so the resulting array may contain nulls for tags
                    // that did not resolve.
                    channelDataProviderTasks.Add(LoadChannelAsync(channelTag, channelTag, cancellationToken).AsTask());
                }

                var channelDataProviders = await Task.WhenAll(channelDataProviderTasks).ConfigureAwait(false);

                // Siblings are passed as a delegate, so the factory or provider can read the
                // cache's sibling set when it needs it rather than at creation.
                result = m_statisticProviderFactory.Create(descriptor, channelDataProviders,
                    () => m_statisticProviderCache.GetSiblings(descriptor));

                if (result is not null)
                {
                    // GetOrAdd returns whichever instance the cache ends up holding, so callers
                    // always share the cached provider.
                    result = m_statisticProviderCache.GetOrAdd(descriptor, result);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Uses Track.Value at call time, without taking the track semaphore.
    /// </summary>
    public ValueTask<ITimeRegionCollection> GetSecondaryTimeRegionsAsync(ITimeRange range,
        CancellationToken cancellationToken = default)
    {
        _ = range.ThrowIfNull(nameof(range));
        return m_secondaryTimeRegionsRepository.Value.GetAsync(range, Track.Value, cancellationToken);
    }

    /// <summary>
    /// Under the semaphore, updates the primary time regions for the new track, then stores the
    /// track whether or not the update succeeded. It records the outcome in
    /// HasFailedToApplyTrackDefinition and raises FailedToApplyTrackDefinition on failure. The
    /// range from the update is returned in both cases.
    /// </summary>
    public async Task<ITimeRange> UpdateAndGetBestActiveTimeRegionMatchAsync(ITrackDefinition trackDefinition,
        ITimeRange previousRange,
        CancellationToken cancellationToken = default)
    {
        (bool, ITimeRange) result;

        using (await m_trackAndTimeRegionsSemaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
        {
            result =
                await m_primaryTimeRegionCollection.Value.UpdateAsync(trackDefinition, previousRange, cancellationToken)
                    .ConfigureAwait(false);

            m_track.Value = trackDefinition;
            HasFailedToApplyTrackDefinition = !result.Item1;
            
            if (!result.Item1)
            {
                // Handlers run while the semaphore is still held.
                FailedToApplyTrackDefinition?.Invoke(this, trackDefinition);
            }
        }
        
        return result.Item2;
    }

    /// <summary>
    /// Compares outing identity by Id only.
    /// </summary>
    public bool ContainsOuting(IOuting outing)
    {
        _ = outing.ThrowIfNull(nameof(outing));

        return Outing.Id == outing.Id;
    }

    /// <summary>
    /// Returns true only when both outings have a TrackId and the two match. If either one lacks a
    /// track, the result is false, even when both lack one.
    /// </summary>
    public bool HasSameTrackAs(IOutingDataProvider other)
    {
        _ = other.ThrowIfNull(nameof(other));

        if (other.Outing.TrackId.HasValue)
        {
            if (Outing.TrackId.HasValue)
            {
                return other.Outing.TrackId.Value == Outing.TrackId.Value;
            }
        }

        return false;
    }

    /// <summary>
    /// Resolves a channel that has data in the outing, or else a defined math channel built against
    /// this outing. It then gets that channel's block repository from the cache created with this
    /// provider. Returns (null, null) when neither source knows the tag.
    /// </summary>
    private async Task<(IChannel? channel, IChannelBlockDataProviderRepository? channelBlockDataProviderRepository)>
        CreateChannelBlockDataProviderRepositoryAsync(string tag, CancellationToken cancellationToken)
    {
        IChannelBlockDataProviderRepository? channelBlockDataProviderRepository = default(IChannelBlockDataProviderRepository);
        IChannel? channel = default(IChannel);

        var (canGet, outingChannel) = Outing.Channels.TryGetChannelContainingData(tag);
        if (canGet)
        {
            channel = outingChannel;
        }
        else if (m_mathChannelStore.Value.IsDefined(tag))
        {
            channel = m_mathChannelStore.Value.GetChannel(tag, Outing);
        }

        if (channel is not null)
        {
            channelBlockDataProviderRepository = await m_channelBlockDataProviderRepositoryCache.Value
                .GetOrCreateAsync(channel, cancellationToken).ConfigureAwait(false);
        }

        return (channel, channelBlockDataProviderRepository);
    }
}
