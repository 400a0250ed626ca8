/*
 * Builds a GalriRaContainerBox from the stream. It skips six reserved bytes, reads a 16-bit
 * version number, then finds six child boxes by FourCC in the parent's metadata and hands each one
 * to its injected reader. All six lookups finish before any child is read, so a file missing any
 * of them fails with Mp4ReadException before the children are parsed. The children are then read
 * in a fixed order. The channel rates box must be read before the channel properties box, because
 * that box's reader takes the rate tables the rates box produced.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    /// <summary>
    /// Reader for the <see cref="GalriRaContainerBox"/>.
    /// </summary>
    public class GalriRaContainerBoxReader : BoxReader<GalriRaContainerBox>, IGalriRaContainerBoxReader
    {
        /// <summary>
        /// Takes one reader per child box type and null-checks each here, so ReadBox can call all
        /// of them without further checks.
        /// </summary>
        public GalriRaContainerBoxReader(
            IGalriRaVersionInformationBoxReader galriRaVersionInformationBoxReader,
            IOutingPropertiesBoxReader outingPropertiesBoxReader,
            IUnitsDatabaseBoxReader unitsDatabaseBoxReader,
            IChannelRatesBoxReader channelRatesBoxReader,
            IChannelPropertiesBoxReader channelPropertiesBoxReader,
            IEventGroupsBoxReader eventGroupsBoxReader
            )
        {
            m_galriRaVersionInformationBoxReader = galriRaVersionInformationBoxReader ?? throw new ArgumentNullException(nameof(galriRaVersionInformationBoxReader));
            m_outingPropertiesBoxReader = outingPropertiesBoxReader ?? throw new ArgumentNullException(nameof(outingPropertiesBoxReader));
            m_unitsDatabaseBoxReader = unitsDatabaseBoxReader ?? throw new ArgumentNullException(nameof(unitsDatabaseBoxReader));
            m_channelRatesBoxReader = channelRatesBoxReader ?? throw new ArgumentNullException(nameof(channelRatesBoxReader));
            m_channelPropertiesBoxReader = channelPropertiesBoxReader ?? throw new ArgumentNullException(nameof(channelPropertiesBoxReader));
            m_eventGroupsBoxReader = eventGroupsBoxReader ?? throw new ArgumentNullException(nameof(eventGroupsBoxReader));
        }

        /// <inheritdoc />
        protected override GalriRaContainerBox ReadBox([ValidatedNotNull] BoxMetadata boxMetadata, [ValidatedNotNull] IStreamReader streamReader)
        {
            // The seek is relative to the current position, so these six bytes are skipped from
            // wherever the base reader left the stream when it called ReadBox.
            const int reservedBytes = 6;

            // Skip over reserved bytes
            streamReader.Seek(reservedBytes, System.IO.SeekOrigin.Current);

            // The 16-bit version follows the reserved bytes directly and is the only value passed
            // to the container's constructor; the children are attached afterwards as properties.
            var versionNumber = streamReader.ReadUnsignedShort();

            var galriRaContainerBox = new GalriRaContainerBox(versionNumber);

            // Fetch some metadata
            BoxMetadata galriRaVersionInformationBoxMetadata = GetChildMetadata(boxMetadata, "advi");
            // Only these six FourCCs are looked up, and each string must match the child's type
            // exactly; any other child in the metadata is ignored by this reader.
            BoxMetadata outingPropertiesBoxMetadata = GetChildMetadata(boxMetadata, "adop");
            BoxMetadata unitsDatabaseBoxMetadata = GetChildMetadata(boxMetadata, "adud");
            BoxMetadata channelRatesBoxMetadata = GetChildMetadata(boxMetadata, "adcr");
            BoxMetadata channelPropertiesMetadata = GetChildMetadata(boxMetadata, "adcp");
            BoxMetadata eventGroupsBoxMetadata = GetChildMetadata(boxMetadata, "adeg");

            galriRaContainerBox.GalriRaVersionInformationBox = m_galriRaVersionInformationBoxReader.Read(galriRaVersionInformationBoxMetadata, streamReader);
            galriRaContainerBox.OutingPropertiesBox = m_outingPropertiesBoxReader.Read(outingPropertiesBoxMetadata, streamReader);
            galriRaContainerBox.UnitsDatabaseBox = m_unitsDatabaseBoxReader.Read(unitsDatabaseBoxMetadata, streamReader);
            // The ChannelRatesBox is stored before the next call reads its RateTables; if this
            // reader returned null, that next call would throw NullReferenceException.
            galriRaContainerBox.ChannelRatesBox = m_channelRatesBoxReader.Read(channelRatesBoxMetadata, streamReader);

            // Rate set needed for the channel properties box
            galriRaContainerBox.ChannelPropertiesBox = m_channelPropertiesBoxReader.Read(channelPropertiesMetadata, galriRaContainerBox.ChannelRatesBox.RateTables, streamReader);
            // The event groups box is read last and takes only its own metadata and the stream,
            // nothing from the other children.
            galriRaContainerBox.EventGroupsBox = m_eventGroupsBoxReader.Read(eventGroupsBoxMetadata, streamReader);

            return galriRaContainerBox;
        }

        /// <summary>
        /// Returns the child metadata that GetFirstOrDefault finds for the given FourCC among the
        /// parent's children. A null result becomes an Mp4ReadException whose message ends with the
        /// FourCC, for example "Missing box metadata for adeg".
        /// </summary>
        private static BoxMetadata GetChildMetadata(BoxMetadata boxMetadata, string fourCC)
        {
            BoxMetadata result = boxMetadata.Children.GetFirstOrDefault(fourCC);

            if (result == null)
            {
                throw new Mp4ReadException("Missing box metadata for " + fourCC);
            }

            return result;
        }

        private readonly IGalriRaVersionInformationBoxReader m_galriRaVersionInformationBoxReader;
        [SuppressMessage("Usage", "RCS1213:Remove unused member declaration.", Justification = "Used in read method.")]
        private readonly IOutingPropertiesBoxReader m_outingPropertiesBoxReader;
        [SuppressMessage("Usage", "RCS1213:Remove unused member declaration.", Justification = "Used in read method.")]
        private readonly IUnitsDatabaseBoxReader m_unitsDatabaseBoxReader;
        private readonly IChannelRatesBoxReader m_channelRatesBoxReader;
        private readonly IChannelPropertiesBoxReader m_channelPropertiesBoxReader;
        [SuppressMessage("Usage", "RCS1213:Remove unused member declaration.", Justification = "Used in read method.")]
        private readonly IEventGroupsBoxReader m_eventGroupsBoxReader;
    }
}
