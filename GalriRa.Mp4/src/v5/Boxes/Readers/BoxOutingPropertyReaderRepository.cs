/*
 * Maps each MP4PropertyType to the reader that decodes a property value of that type. The
 * constructor null-checks every injected reader, gets the lookup cache from the supplied factory,
 * and fills it once through Populate. After that, GetReader only looks up entries. Eight property
 * types are registered, served by seven reader instances, because NullTerminatedString and
 * TimeZone share the string reader.
 */
using System;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class BoxOutingPropertyReaderRepository : IBoxOutingPropertyReaderRepository
    {
        /// <summary>
        /// Lookup from property type to reader, filled only by Populate during construction and
        /// read afterwards by GetReader.
        /// </summary>
        private readonly IEternalCache<MP4PropertyType, IBoxOutingPropertyReader> m_outingPropertyReaders;
        private readonly IBoxOutingPropertyStringReader m_outingPropertyStringReader;
        private readonly IBoxOutingPropertyDateTimeOffsetReader m_outingPropertyDateTimeReader;
        private readonly IBoxOutingPropertyEpochTicksReader m_outingPropertyEpochTicksReader;
        private readonly IBoxOutingPropertyGuidReader m_outingPropertyGuidReader;
        private readonly IBoxOutingPropertySiValueReader m_outingPropertySiValueReader;
        private readonly IBoxOutingPropertyVersionReader m_outingPropertyVersionReader;
        private readonly IBoxOutingPropertyTicksReader m_outingPropertyTicksReader;

        public BoxOutingPropertyReaderRepository(
            Func<IEternalCache<MP4PropertyType, IBoxOutingPropertyReader>> outingPropertyReaderFactory,
            IBoxOutingPropertyStringReader outingPropertyStringReader,
            IBoxOutingPropertyDateTimeOffsetReader outingPropertyDateTimeReader,
            IBoxOutingPropertyEpochTicksReader outingPropertyEpochTicksReader,
            IBoxOutingPropertyGuidReader outingPropertyGuidReader,
            IBoxOutingPropertySiValueReader outingPropertySiValueReader,
            IBoxOutingPropertyVersionReader outingPropertyVersionReader,
            IBoxOutingPropertyTicksReader outingPropertyTicksReader)
        {
            // The factory is checked before it is invoked, so a null factory produces an argument
            // exception naming the parameter instead of a NullReferenceException.
            outingPropertyReaderFactory.ThrowIfNull(nameof(outingPropertyReaderFactory));

            m_outingPropertyReaders = outingPropertyReaderFactory();
            m_outingPropertyStringReader = outingPropertyStringReader.ThrowIfNull(nameof(outingPropertyStringReader));
            m_outingPropertyDateTimeReader = outingPropertyDateTimeReader.ThrowIfNull(nameof(outingPropertyDateTimeReader));
            m_outingPropertyEpochTicksReader = outingPropertyEpochTicksReader.ThrowIfNull(nameof(outingPropertyEpochTicksReader));
            m_outingPropertyGuidReader = outingPropertyGuidReader.ThrowIfNull(nameof(outingPropertyGuidReader));
            m_outingPropertySiValueReader = outingPropertySiValueReader.ThrowIfNull(nameof(outingPropertySiValueReader));
            m_outingPropertyVersionReader = outingPropertyVersionReader.ThrowIfNull(nameof(outingPropertyVersionReader));
            m_outingPropertyTicksReader = outingPropertyTicksReader.ThrowIfNull(nameof(outingPropertyTicksReader));

            // Populate reads the reader fields, so it must run after all of them are assigned;
            // calling it earlier would register null readers.
            Populate();
        }

        /// <summary>
        /// Returns the reader registered for the type. Any type that Populate does not add, for
        /// example a new enum member, throws ArgumentException rather than returning null.
        /// </summary>
        public IBoxOutingPropertyReader GetReader(MP4PropertyType mp4PropertyType)
        {
            if (!m_outingPropertyReaders.TryGetValue(mp4PropertyType, out var outingPropertyReader))
            {
                throw new ArgumentException($"{mp4PropertyType} has no registered outing property reader.");
            }

            return outingPropertyReader;
        }

        private void Populate()
        {
            m_outingPropertyReaders.TryAdd(MP4PropertyType.NullTerminatedString, m_outingPropertyStringReader);
            // TimeZone values are stored as null-terminated UTF-8 text, so they reuse the same
            // string reader instance as NullTerminatedString.
            m_outingPropertyReaders.TryAdd(MP4PropertyType.TimeZone, m_outingPropertyStringReader);
            m_outingPropertyReaders.TryAdd(MP4PropertyType.DateTime, m_outingPropertyDateTimeReader);
            m_outingPropertyReaders.TryAdd(MP4PropertyType.EpochTicks, m_outingPropertyEpochTicksReader);
            m_outingPropertyReaders.TryAdd(MP4PropertyType.GuidType, m_outingPropertyGuidReader);
            m_outingPropertyReaders.TryAdd(MP4PropertyType.SIValue, m_outingPropertySiValueReader);
            m_outingPropertyReaders.TryAdd(MP4PropertyType.Version, m_outingPropertyVersionReader);
            m_outingPropertyReaders.TryAdd(MP4PropertyType.Ticks, m_outingPropertyTicksReader);
        }
    }
}
