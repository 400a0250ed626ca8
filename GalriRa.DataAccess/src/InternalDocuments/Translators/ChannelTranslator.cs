/*
 * Converts channel records between the stored internal form and the IChannel document model.
 * Reading first asks the unit converter to resolve the stored quantity and unit storage value.
 * Only when that succeeds is a unit tag chosen and the factory delegate called; otherwise a
 * warning is logged and null is returned. Writing copies fields straight across, turning the
 * interval into ticks and the unit tag into its string value.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public class ChannelTranslator : IChannelTranslator
    {
        private readonly ChannelFactory m_channelFactory;
        private readonly ILogger m_logger;
        private readonly IUnitToStorageValueConverter m_unitToStorageValueConverter;

        public ChannelTranslator(ChannelFactory channelFactory, IUnitToStorageValueConverter unitToStorageValueConverter, ILogger logger)
        {
            m_channelFactory = channelFactory ??
                throw new ArgumentNullException(nameof(channelFactory));

            m_unitToStorageValueConverter = unitToStorageValueConverter ??
                throw new ArgumentNullException(nameof(unitToStorageValueConverter));

            m_logger = logger ??
                throw new ArgumentNullException(nameof(logger));
        }

        public IChannel TranslateFrom(Channel internalDocumentComponent)
        {
            internalDocumentComponent.ThrowIfNull(nameof(internalDocumentComponent));

            IChannel channel = null;

            // The whole read depends on this lookup: if it fails, the unit cannot be rebuilt, so
            // no channel is created.
            var maybeUnitConversion = m_unitToStorageValueConverter.TryConvertToUnit(
                internalDocumentComponent.Quantity, internalDocumentComponent.UnitStorageValue);

            if(maybeUnitConversion.found)
            {
                // The when clause guards both alternatives, so a null, empty or whitespace stored
                // tag is rebuilt from the resolved unit and the quantity. Any other text is
                // wrapped as saved.
                var unitTag = internalDocumentComponent.UnitTag switch
                {
                    null or { } when string.IsNullOrWhiteSpace(internalDocumentComponent.UnitTag) =>
                        UnitsDatabase.FromUnit(maybeUnitConversion.matchingUnit, internalDocumentComponent.Quantity),

                    _ => new Tags.Schema.UnitTag(internalDocumentComponent.UnitTag)
                };

                // Interval is stored as ticks, so a stored 10000000 becomes a one-second TimeSpan.
                channel = m_channelFactory(
                    internalDocumentComponent.Tag,
                    internalDocumentComponent.RawDataType,
                    internalDocumentComponent.DisplayDataType,
                    internalDocumentComponent.Gain,
                    internalDocumentComponent.Offset,
                    internalDocumentComponent.ChannelType,
                    unitTag,
                    TimeSpan.FromTicks(internalDocumentComponent.Interval),
                    internalDocumentComponent.InterpolationMode,
                    internalDocumentComponent.Version);
            }
            else
            {
                // Callers must handle the null returned on this path.
                m_logger.Log(LogSeverity.Warning, $"Failed to convert corrupt channel '{internalDocumentComponent.Tag}' with quantity '{internalDocumentComponent.Quantity}' with storage value '{internalDocumentComponent.UnitStorageValue}'.");
            }

            return channel;
        }

        public Channel TranslateTo(IChannel documentComponent)
        {
            documentComponent.ThrowIfNull(nameof(documentComponent));

            // The calibrated data type is saved under DisplayDataType, which TranslateFrom passes
            // back into the factory in the same argument position.
            return new Channel()
            {
                Tag = documentComponent.Tag,
                RawDataType = documentComponent.RawDataType,
                DisplayDataType = documentComponent.CalibratedDataType,
                Gain = documentComponent.Gain,
                Offset = documentComponent.Offset,
                ChannelType = documentComponent.ChannelType,
                UnitTag = documentComponent.UnitTag.Value,
                Interval = documentComponent.Interval.Ticks,
                InterpolationMode = documentComponent.InterpolationMode,
                Version = documentComponent.Version
            };
        }
    }
}
