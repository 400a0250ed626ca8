/*
 * Builds an IChannel from stored channel properties. It gives blank names a generated name, looks
 * up the SI unit for the quantity tag and forces modulo interpolation for a channel named heading.
 * It then hands everything to the channel factory with a fixed raw signed integer source type, a
 * double result type and the raw channel type. Description, flags and the value ranges are not
 * passed on.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Services;
using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc/>
    public class ChannelPropertiesConverter : IChannelPropertiesConverter
    {
        private const string s_unnamedChannel = "UnnamedChannel";
        private const DataType s_rawDataType = DataType.SignedInteger;
        private const DataType s_returnedDataType = DataType.Double;
        private const ChannelType s_channelType = ChannelType.Raw;
        private const string s_headingChannel = "heading";

        private readonly ChannelFactory m_channelFactory;
        private readonly IUnitsDatabaseService m_unitsDatabaseService;

        /// <summary>
        /// Initialises a new instance of the <see cref="ChannelPropertiesConverter"/> class.
        /// </summary>
        /// <param name="channelFactory">A factory for <see cref="IChannel"/> objects.</param>
        /// <param name="unitsDatabaseService">The units database service.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when channelFactory or unitsDatabaseService are null.
        /// </exception>
        public ChannelPropertiesConverter(ChannelFactory channelFactory, [NotNull] IUnitsDatabaseService unitsDatabaseService)
        {
            m_channelFactory = channelFactory ?? throw new ArgumentNullException(nameof(channelFactory));
            m_unitsDatabaseService = unitsDatabaseService ?? throw new ArgumentNullException(nameof(unitsDatabaseService));
        }

        /// <inheritdoc/>
        public IChannel ConvertTo(IChannelProperties channelProperties)
        {
            if (channelProperties == null)
            {
                throw new ArgumentNullException(nameof(channelProperties));
            }

            string name = channelProperties.Name;

            if (string.IsNullOrWhiteSpace(name))
            {
                // Example: a blank name with identifier 7 becomes "UnnamedChannel7", so unnamed
                // channels stay distinct by identifier.
                name = $"{s_unnamedChannel}{channelProperties.Identifier}";
            }

            // The channel gets the SI unit of the quantity, not the property's own UnitTag.
            UnitTag quantitySIUnitTag = m_unitsDatabaseService.GetSiUnit(new QuantityTag(channelProperties.QuantityTag));

            InterpolationMode interpolationMode = channelProperties.InterpolationMode;
            // The check runs after the fallback name is set and ignores case, so "Heading" or
            // "HEADING" also switch to Modulo, while a generated name never does.
            if (name.Equals(s_headingChannel, StringComparison.OrdinalIgnoreCase))
            {
                interpolationMode = InterpolationMode.Modulo;
            }

            // The ulong interval is cast to long ticks; in an unchecked context a value above
            // long.MaxValue comes out negative.
            return m_channelFactory.Invoke(
                Constants.CreatePrefixedChannel(name),
                s_rawDataType,
                s_returnedDataType,
                gain: channelProperties.Multiplier,
                offset: channelProperties.Offset,
                s_channelType,
                quantitySIUnitTag,
                interval: TimeSpan.FromTicks((long)channelProperties.Interval),
                interpolationMode);
        }
    }
}
