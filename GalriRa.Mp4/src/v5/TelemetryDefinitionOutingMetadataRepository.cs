/*
 * Looks up telemetry-definition metadata in a concurrent weak-reference cache keyed by the
 * definition's Guid; the cache is created once, with default policies, at construction. Nothing in
 * this class adds entries, so lookups only find what other code has put in the cache.
 */
using System;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5
{
    public class TelemetryDefinitionOutingMetadataRepository : ITelemetryDefinitionOutingMetadataRepository
    {
        private readonly IConcurrentWeakReferenceCache<Guid, ITelemetryDefinitionOutingMetadata> m_outingMetadataWeakRefrenceCache;

        public TelemetryDefinitionOutingMetadataRepository(IConcurrentWeakReferenceCacheFactory<Guid, ITelemetryDefinitionOutingMetadata> outingMetadataWeakRefrenceCacheFactory)
        {
            m_outingMetadataWeakRefrenceCache = outingMetadataWeakRefrenceCacheFactory.ThrowIfNull(nameof(outingMetadataWeakRefrenceCacheFactory)).CreateWithDefaultPolicies();
        }

        public ITelemetryDefinitionOutingMetadata GetFor(ITelemetryDataDefinition telemetryDataDefinition)
        {
            telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));
            return GetFor(telemetryDataDefinition.Id);
        }

        public ITelemetryDefinitionOutingMetadata GetFor(Guid telemetryDataDefinitionId)
        {
            // A cache miss returns null rather than throwing, so callers must check the result.
            return !m_outingMetadataWeakRefrenceCache.TryGetValue(telemetryDataDefinitionId, out var result) ? null : result;
        }
    }
}
