/*
 * Assembles a GalriRaBox from six child boxes. The caller supplies the metadata that locates each
 * box, plus one stream reader that all six box readers share. ReadBox hands each metadata to its
 * matching reader, one reader at a time. Channel rates are read before channel properties because
 * the properties reader takes the rate tables just read. The results go to the GalriRaBox
 * constructor in an order that differs from both the parameter list and the read order, so any
 * edit must keep each box in its own constructor slot.
 */
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Boxes.Readers;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Readers
{
    /// <summary>
    /// Holds one reader per child box. All six are required and are checked for null at
    /// construction.
    /// </summary>
    public class GalriRaBoxReader : IGalriRaBoxReader
    {
        private readonly IChannelPropertiesBoxReader m_channelPropertiesBoxReader;
        private readonly IChannelRatesBoxReader m_channelRatesBoxReader;
        private readonly IEventGroupsBoxReader m_eventGroupsBoxReader;
        private readonly IOutingPropertiesBoxReader m_outingPropertiesBoxReader;
        private readonly IUnitsDatabaseBoxReader m_unitsDatabaseBoxReader;
        private readonly IGalriRaVersionInformationBoxReader m_galriRaVersionInformationBoxReader;

        public GalriRaBoxReader(
            IGalriRaVersionInformationBoxReader galriRaVersionInformationBoxReader,
            IChannelPropertiesBoxReader channelPropertiesBoxReader,
            IChannelRatesBoxReader channelRatesBoxReader,
            IEventGroupsBoxReader eventGroupsBoxReader,
            IOutingPropertiesBoxReader outingPropertiesBoxReader,
            IUnitsDatabaseBoxReader unitsDatabaseBoxReader)
        {
            m_galriRaVersionInformationBoxReader = galriRaVersionInformationBoxReader.ThrowIfNull(nameof(galriRaVersionInformationBoxReader));
            m_channelPropertiesBoxReader = channelPropertiesBoxReader.ThrowIfNull(nameof(channelPropertiesBoxReader));
            m_channelRatesBoxReader = channelRatesBoxReader.ThrowIfNull(nameof(channelRatesBoxReader));
            m_eventGroupsBoxReader = eventGroupsBoxReader.ThrowIfNull(nameof(eventGroupsBoxReader));
            m_outingPropertiesBoxReader = outingPropertiesBoxReader.ThrowIfNull(nameof(outingPropertiesBoxReader));
            m_unitsDatabaseBoxReader = unitsDatabaseBoxReader.ThrowIfNull(nameof(unitsDatabaseBoxReader));
        }

        /// <summary>
        /// Every read runs in sequence on the single streamReader passed in, each reader getting
        /// the metadata for its own box.
        /// </summary>
        public GalriRaBox ReadBox(
            BoxMetadata galriRaVersionInfoBoxMetadata,
            BoxMetadata outingPropertiesBoxMetadata,
            BoxMetadata unitsDatabaseBoxMetadata,
            BoxMetadata channelRatesBoxMetadata,
            BoxMetadata channelPropertiesBoxMetadata,
            BoxMetadata eventGroupsBoxMetadata,
            IStreamReader streamReader)
        {
            outingPropertiesBoxMetadata.ThrowIfNull(nameof(outingPropertiesBoxMetadata));
            unitsDatabaseBoxMetadata.ThrowIfNull(nameof(unitsDatabaseBoxMetadata));
            channelRatesBoxMetadata.ThrowIfNull(nameof(channelRatesBoxMetadata));
            channelPropertiesBoxMetadata.ThrowIfNull(nameof(channelPropertiesBoxMetadata));
            eventGroupsBoxMetadata.ThrowIfNull(nameof(eventGroupsBoxMetadata));
            streamReader.ThrowIfNull(nameof(streamReader));

            var galriRaVersionInfoBox = m_galriRaVersionInformationBoxReader.Read(galriRaVersionInfoBoxMetadata, streamReader);
            var channelRatesBox = m_channelRatesBoxReader.Read(channelRatesBoxMetadata, streamReader);
            // Depends on channelRatesBox from the line above, because the properties reader
            // receives its RateTables. This call must therefore stay after the rates read.
            var channelPropertiesBox = m_channelPropertiesBoxReader.Read(channelPropertiesBoxMetadata, channelRatesBox.RateTables, streamReader);
            var eventGroupsBox = m_eventGroupsBoxReader.Read(eventGroupsBoxMetadata, streamReader);
            var outingPropertiesBox = m_outingPropertiesBoxReader.Read(outingPropertiesBoxMetadata, streamReader);
            var unitsDatabaseBox = m_unitsDatabaseBoxReader.Read(unitsDatabaseBoxMetadata, streamReader);


            // Constructor order is version info, channel properties, channel rates, event groups,
            // outing properties, units database.
            return new GalriRaBox(
                galriRaVersionInfoBox,
                channelPropertiesBox,
                channelRatesBox,
                eventGroupsBox,
                outingPropertiesBox,
                unitsDatabaseBox
                );
        }
    }
}
