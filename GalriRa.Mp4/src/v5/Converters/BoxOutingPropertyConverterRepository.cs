using System;
using GalriRa.Mp4.v5.Boxes;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// Maps each MP4 property type to its converter; every entry is added in the constructor, so an
    /// unregistered property type makes TryGet return false.
    /// </summary>
    public class BoxOutingPropertyConverterRepository : IBoxOutingPropertyConverterRepository
    {
        private readonly IEternalCache<MP4PropertyType, IBoxOutingPropertyConverter> m_cache;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoxOutingPropertyConverterRepository"/> class.
        /// </summary>
        /// <param name="boxOutingPropertySiValueConverter">The box outing property Si Value converter.</param>
        /// <param name="boxOutingPropertyConverterFactory">The box outing property converter factory.</param>
        /// <param name="cache">The cache.</param>
        public BoxOutingPropertyConverterRepository(
            IBoxOutingPropertySiValueConverter boxOutingPropertySiValueConverter,
            IBoxOutingPropertyConverterFactory boxOutingPropertyConverterFactory,
            IEternalCache<MP4PropertyType, IBoxOutingPropertyConverter> cache)
        {
            // The SI value converter and the factory are only used in the constructor, so they are
            // checked but not stored.
            boxOutingPropertySiValueConverter.ThrowIfNull(nameof(boxOutingPropertySiValueConverter));
            boxOutingPropertyConverterFactory.ThrowIfNull(nameof(boxOutingPropertyConverterFactory));
            m_cache = cache.ThrowIfNull(nameof(cache));

            // NullTerminatedString and TimeZone both box a string, yet each gets its own converter
            // because Convert also checks the property type.
            CreateAndAdd<string>(MP4PropertyType.NullTerminatedString, boxOutingPropertyConverterFactory);
            CreateAndAdd<DateTimeOffset>(MP4PropertyType.DateTime, boxOutingPropertyConverterFactory);
            CreateAndAdd<string>(MP4PropertyType.TimeZone, boxOutingPropertyConverterFactory);
            CreateAndAdd<DateTime>(MP4PropertyType.EpochTicks, boxOutingPropertyConverterFactory);
            CreateAndAdd<Guid>(MP4PropertyType.GuidType, boxOutingPropertyConverterFactory);
            CreateAndAdd<Version>(MP4PropertyType.Version, boxOutingPropertyConverterFactory);
            CreateAndAdd<TimeSpan>(MP4PropertyType.Ticks, boxOutingPropertyConverterFactory);

            // SIValue uses the dedicated converter, since its stored value type varies per
            // property and cannot be fixed by one generic argument. The cast assumes the SI
            // converter also implements IBoxOutingPropertyConverter.
            m_cache.TryAdd(
                MP4PropertyType.SIValue, (IBoxOutingPropertyConverter)boxOutingPropertySiValueConverter);
        }
        /// <summary>
        /// Tries to get a converter for the specific <see cref="propertyType"/>.
        /// </summary>
        /// <param name="propertyType">Type of MP4 property.</param>
        /// <param name="converter">
        /// When this method returns, contains the <see cref="IBoxOutingPropertyConverter"/> associated with the specified type,
        /// if the type is found; otherwise, <c>null</c>. This parameter is passed uninitialized.
        /// </param>
        /// <returns>
        /// <c>true</c> if the type was retrieved successfully and has an <see cref="IBoxOutingPropertyConverter"/> associated it; otherwise, <c>false</c>.
        /// </returns>
        public bool TryGet(MP4PropertyType propertyType, out IBoxOutingPropertyConverter converter) =>
            m_cache.TryGetValue(propertyType, out converter);

        /// <summary>
        /// TryAdd leaves an existing entry in place, so when the injected cache already holds a
        /// property type the earlier converter is kept.
        /// </summary>
        private void CreateAndAdd<T>(MP4PropertyType propertyType, IBoxOutingPropertyConverterFactory boxOutingPropertyConverterFactory)
        {
            m_cache.TryAdd(
                propertyType,
                boxOutingPropertyConverterFactory.Create<T>(propertyType));
        }
    }
}
