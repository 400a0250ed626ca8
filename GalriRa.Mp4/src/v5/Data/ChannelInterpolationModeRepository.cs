/*
 * Keeps a tag-keyed store of interpolation mode overrides in a cache that the constructor takes
 * once from the supplied factory. The store starts with Modulo for the GPS heading tag. Callers
 * then add entries or look them up by tag, and blank tags are rejected on both paths.
 */
using System;
using GalriRa.Tags;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Data
{
    public class ChannelInterpolationModeRepository : IChannelInterpolationModeRepository
    {
        private readonly IEternalCache<string, InterpolationMode> m_interpolationModeOverrides;

        public ChannelInterpolationModeRepository(
            Func<IEternalCache<string, InterpolationMode>> interpolationModeOverrides)
        {
            // The factory is invoked here. The field must be set before the seeding call below,
            // which writes through it.
            m_interpolationModeOverrides = interpolationModeOverrides.ThrowIfNull(nameof(interpolationModeOverrides))();
            PopulateBaseInterpolationModeOverrides();
        }

        /// <inheritdoc />
        public void AddOrUpdate(string tag, InterpolationMode interpolationMode)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            m_interpolationModeOverrides[tag] = interpolationMode;
        }

        /// <inheritdoc />
        public bool TryGet(string tag, out InterpolationMode interpolationMode)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            return m_interpolationModeOverrides.TryGetValue(tag, out interpolationMode);
        }

        private void PopulateBaseInterpolationModeOverrides()
        {
            m_interpolationModeOverrides[ChannelTags.GpsHeading.Value] = InterpolationMode.Modulo;
        }
    }
}
