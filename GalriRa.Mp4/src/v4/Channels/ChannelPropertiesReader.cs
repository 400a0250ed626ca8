/*
 * Parses a run of fixed-layout channel property records from a stream, one record per loop pass,
 * until the stream position reaches the given end position. The unit converter turns each record's
 * quantity and storage value into a unit. Records that convert are mapped to quantity and unit
 * tags, given flags and an interpolation mode, and built through the factory. Records that fail
 * are logged and dropped. The returned list keeps the stream order of the accepted records.
 */
using Qualefen.Data;
using Qualefen.IO;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc/>
    public class ChannelPropertiesReader : IChannelPropertiesReader
    {
        /// <summary>
        /// Fixed field widths passed to the UTF-8 string reads for the unit, name and description
        /// fields of each record.
        /// </summary>
        private const int s_unitStringLength = 64;
        private const int s_nameLength = 64;
        private const int s_descriptionLength = 256;

        private readonly IChannelFlagsConverter m_flagsConverter;
        private readonly IUnitToStorageValueConverter m_unitToStorageValueConverter;
        private readonly ILogger m_logger;
        private readonly ChannelPropertiesFactory m_channelPropertiesFactory;

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelPropertiesReader"/> class.
        /// </summary>
        /// <param name="flagsConverter">A <see cref="IChannelFlagsConverter"/>.</param>
        /// <param name="unitToStorageValueConverter">A <see cref="IUnitToStorageValueConverter"/>.</param>
        /// <param name="logger">A logger.</param>
        /// <param name="channelPropertiesFactory">A factory for <see cref="ChannelProperties"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// flagsConverter, unitToStorageValueConverter, logger or channelPropertiesFactory are null.
        /// </exception>
        public ChannelPropertiesReader(
            IChannelFlagsConverter flagsConverter,
            IUnitToStorageValueConverter unitToStorageValueConverter,
            ILogger logger,
            ChannelPropertiesFactory channelPropertiesFactory)
        {
            m_flagsConverter = flagsConverter ?? throw new ArgumentNullException(nameof(flagsConverter));
            m_unitToStorageValueConverter = unitToStorageValueConverter ?? throw new ArgumentNullException(nameof(unitToStorageValueConverter));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_channelPropertiesFactory = channelPropertiesFactory ?? throw new ArgumentNullException(nameof(channelPropertiesFactory));
        }

        /// <inheritdoc/>
        public IReadOnlyList<IChannelProperties> Read(IStreamReader streamReader, long endPosition)
        {
            if (streamReader == null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            // Both zero and the stream's full length are allowed as end positions; a zero end
            // position, or one at or before the current position, returns an empty list.
            if (endPosition < 0 || endPosition > streamReader.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(endPosition), $"Must be greater than zero and less than {streamReader.Length}.");
            }

            var result = new List<IChannelProperties>();

            // The position is checked only before each record, so a record that starts before the
            // end position is read in full even if its fields run past it.
            while (streamReader.Position < endPosition)
            {
                uint identifier = streamReader.ReadUnsignedInt();
                var quantity = (Quantity)streamReader.ReadUnsignedInt();
                uint storageValue = streamReader.ReadUnsignedInt();
                // The stored unit string is read only to move the stream on; the unit actually
                // used comes from the quantity and storage value below.
                _ = streamReader.ReadUtf8String(s_unitStringLength);
                uint flags = streamReader.ReadUnsignedInt();
                ulong interval = streamReader.ReadUnsignedLong();
                int minimumRawValue = streamReader.ReadInt();
                int maximumRawValue = streamReader.ReadInt();
                double minimumConvertedValue = streamReader.ReadDouble();
                double maximumConvertedValue = streamReader.ReadDouble();
                double multiplier = streamReader.ReadDouble();
                double offset = streamReader.ReadDouble();
                string name = streamReader.ReadUtf8String(s_nameLength);
                string description = streamReader.ReadUtf8String(s_descriptionLength);

                (bool success, Unit unit) = m_unitToStorageValueConverter.TryConvertToUnit(quantity, (int)storageValue);
                // Every field of the record has already been read, so dropping it on failure still
                // leaves the stream at the start of the next record.
                if (success)
                {
                    IEnumerable<ChannelFlags> channelFlags = m_flagsConverter.ConvertTo(flags);

                    // Example: flags that include InterpolationPermitted give Linear; packed flags
                    // of zero convert to an empty list and so give SampleAndHold.
                    InterpolationMode interpolationMode = channelFlags.Any(f => f == ChannelFlags.InterpolationPermitted)
                        ? InterpolationMode.Linear
                        : InterpolationMode.SampleAndHold;

                    // Reverse lookup from the quantity to its tag; First throws
                    // InvalidOperationException if no entry maps to this quantity.
                    string quantityTag = UnitsDatabase.ToQuantity.First(q => q.Value == quantity).Key.Value;
                    string unitTag = UnitsDatabase.FromUnit(unit, quantity).Value;

                    IChannelProperties channelProperties = m_channelPropertiesFactory.Invoke(
                        identifier,
                        name,
                        description,
                        quantityTag,
                        unitTag,
                        channelFlags,
                        interval,
                        minimumRawValue,
                        maximumRawValue,
                        minimumConvertedValue,
                        maximumConvertedValue,
                        multiplier,
                        offset,
                        interpolationMode);

                    result.Add(channelProperties);
                }
                else
                {
                    // A rejected record only produces a warning; reading goes on and that channel
                    // is simply absent from the result.
                    m_logger.Log(LogSeverity.Warning, $"Channel '{name}' has an invalid quantity '{quantity}' storage value '{storageValue}' combination.", nameof(Read));
                }
            }

            return result;
        }
    }
}
