/*
 * Returns the track definition for an outing over a time range, or null when none can be
 * generated. Requests are cached under a record built from the outing id and the range, so
 * generation runs only when the cache has no entry for that record. The generator and the cache
 * are both Lazy, so neither is resolved until the first call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Services;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen;

namespace GalriRa.AnalysisEngine.Tracks;

/// <summary>
///     Repository for retrieving track definitions.
/// </summary>
public class OutingTrackRepository : IOutingTrackRepository
{
    private readonly Lazy<IOutingTrackDefinitionGenerator> m_outingTrackDefinitionGenerator;
    /// <summary>
    /// Keyed by the record from m_outingTrackRecordFactory; the value is the generated definition.
    /// </summary>
    private readonly Lazy<IConcurrentWeakReferenceCache<IOutingTrackRecord, ITrackDefinition>> m_outingTrackCache;
    private readonly OutingTrackRecordFactory m_outingTrackRecordFactory;

    /// <summary>
    ///     Initializes a new instance of the <see cref="OutingTrackRepository"/> class.
    /// </summary>
    /// <param name="outingTrackDefinitionGenerator">A generator of an outing's track definition.</param>
    /// <param name="outingTrackCache">A cache of <see cref="IOutingTrackRecord"/>s to <see cref="ITrackDefinition"/>s.</param>
    /// <param name="outingTrackRecordFactory">An <see cref="IOutingTrackRecord"/> factory.</param>
    public OutingTrackRepository(
        Lazy<IOutingTrackDefinitionGenerator> outingTrackDefinitionGenerator,
        Lazy<IConcurrentWeakReferenceCache<IOutingTrackRecord, ITrackDefinition>> outingTrackCache,
        OutingTrackRecordFactory outingTrackRecordFactory)
    {
        m_outingTrackDefinitionGenerator = outingTrackDefinitionGenerator ?? throw new ArgumentNullException(nameof(outingTrackDefinitionGenerator));
        m_outingTrackCache = outingTrackCache ?? throw new ArgumentNullException(nameof(outingTrackCache));
        m_outingTrackRecordFactory =
            outingTrackRecordFactory ?? throw new ArgumentNullException(nameof(outingTrackRecordFactory));
    }

    /// <inheritdoc />
    public Task<ITrackDefinition?> GetForAsync(IOutingDataProvider outingDataProvider, ITimeRange timeRange, CancellationToken cancellationToken = default)
    {
        if (outingDataProvider is null) throw new ArgumentNullException(nameof(outingDataProvider));
        if (timeRange is null) throw new ArgumentNullException(nameof(timeRange));

        // The record built from the outing id and the time range is the cache key for this
        // request.
        var outingTrackRecord = m_outingTrackRecordFactory(outingDataProvider.Outing.Id, timeRange);
		// GetOrAddAsync runs the delegate only when the key has no entry; AsTask turns its
		// ValueTask into a Task, and the ! suppresses the nullability mismatch with the nullable
		// result.
		return m_outingTrackCache.Value.GetOrAddAsync(
            outingTrackRecord, async () =>
            {
                // The cancellation token of this call is captured and passed to the generator.
                var (generatedSuccessfully, trackDefinition) = await m_outingTrackDefinitionGenerator.Value
                    .TryGenerateAsync(outingDataProvider, timeRange, cancellationToken)
                    .ConfigureAwait(false);
                // A failed generation gives null rather than whatever definition the generator
                // returned.
                return generatedSuccessfully ? trackDefinition : null;
            }, false).AsTask()!;
    }
}
