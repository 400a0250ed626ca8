/*
 * Writes the body of the container sample entry box through the BoxWriter base. The body is six
 * zero reserved bytes and a 16-bit data reference index, followed by six child boxes, each written
 * by its own injected writer in a fixed order. The class also acts as a sample entry writer: it
 * accepts any sample entry but writes only the container box type. Every child writer is required
 * at construction, so a null dependency fails there rather than during a write.
 */
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using GalriRa.DataAccess.Mp4.Writers;

using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.IO;


namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class GalriRaContainerBoxWriter : BoxWriter<GalriRaContainerBox>, IGalriRaContainerBoxWriter, ISampleEntryWriter<IGalriRaSampleEntry>
    {
        private readonly IGalriRaVersionInformationBoxWriter m_galriRaVersionInformationBoxWriter;
        private readonly IOutingPropertiesBoxWriter m_outingPropertiesBoxWriter;
        private readonly IUnitsDatabaseBoxWriter m_unitsDatabaseBoxWriter;
        private readonly IChannelRatesBoxWriter m_channelRatesBoxWriter;
        private readonly IChannelPropertiesBoxWriter m_channelPropertiesBoxWriter;
        private readonly IEventGroupsBoxWriter m_eventGroupsBoxWriter;
        /// <summary>
        /// Zero-filled once and never modified, so every write emits the same six reserved bytes.
        /// </summary>
        private readonly byte[] m_reservedBytes = new byte[6];

        public GalriRaContainerBoxWriter(
            IGalriRaVersionInformationBoxWriter galriRaVersionInformationBoxWriter,
            IOutingPropertiesBoxWriter outingPropertiesBoxWriter,
            IUnitsDatabaseBoxWriter unitsDatabaseBoxWriter,
            IChannelRatesBoxWriter channelRatesBoxWriter,
            IChannelPropertiesBoxWriter channelPropertiesBoxWriter,
            IEventGroupsBoxWriter eventGroupsBoxWriter,
            IStandardHeaderWriter standardHeaderWriter) 
            : base(standardHeaderWriter)
        {
            m_galriRaVersionInformationBoxWriter = galriRaVersionInformationBoxWriter ?? throw new ArgumentNullException(nameof(galriRaVersionInformationBoxWriter));
            m_outingPropertiesBoxWriter = outingPropertiesBoxWriter ?? throw new ArgumentNullException(nameof(outingPropertiesBoxWriter));
            m_unitsDatabaseBoxWriter = unitsDatabaseBoxWriter ?? throw new ArgumentNullException(nameof(unitsDatabaseBoxWriter));
            m_channelRatesBoxWriter = channelRatesBoxWriter ?? throw new ArgumentNullException(nameof(channelRatesBoxWriter));
            m_channelPropertiesBoxWriter = channelPropertiesBoxWriter ?? throw new ArgumentNullException(nameof(channelPropertiesBoxWriter));
            m_eventGroupsBoxWriter = eventGroupsBoxWriter ?? throw new ArgumentNullException(nameof(eventGroupsBoxWriter));
        }

        /// <summary>
        /// Sample entries that are not an GalriRaContainerBox are skipped and nothing is written
        /// for them.
        /// </summary>
        public void Write(
            IGalriRaSampleEntry sampleEntry, 
            IStreamWriter streamWriter)
        {
            // Null arguments throw even when the entry would otherwise be skipped.
            sampleEntry.ThrowIfNull(nameof(sampleEntry));
            streamWriter.ThrowIfNull(nameof(streamWriter));

            if(sampleEntry is GalriRaContainerBox galriRaContainerBox)
            {
                // Goes through the inherited Write(streamWriter, box), which takes the box-typed
                // path rather than this sample entry overload.
                Write(streamWriter, galriRaContainerBox);
            }
        }

        protected override void WriteBox(
            [ValidatedNotNull] IStreamWriter streamWriter, 
            [ValidatedNotNull] GalriRaContainerBox box)
        {
            // In the ISO base media file format, the reserved bytes and the data reference index
            // are the leading fields of a sample entry, so they must come before any child box.
            streamWriter.WriteRawBytes(m_reservedBytes);
            streamWriter.WriteUnsignedShort(box.DataReferenceIndex);

            // Child boxes are written back to back in this order, which is the order they appear
            // in the output.
            m_galriRaVersionInformationBoxWriter.Write(streamWriter, box.GalriRaVersionInformationBox);
            m_outingPropertiesBoxWriter.Write(streamWriter, box.OutingPropertiesBox);
            m_unitsDatabaseBoxWriter.Write(streamWriter, box.UnitsDatabaseBox);
            m_channelRatesBoxWriter.Write(streamWriter, box.ChannelRatesBox);
            m_channelPropertiesBoxWriter.Write(streamWriter, box.ChannelPropertiesBox);
            m_eventGroupsBoxWriter.Write(streamWriter, box.EventGroupsBox);
        }
    }
}
