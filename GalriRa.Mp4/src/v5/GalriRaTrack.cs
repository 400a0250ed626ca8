using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.Mp4.v5.Boxes;
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Represents the default implementation of the <see cref="IGalriRaTrack"/> interface.
    /// </summary>
    public class GalriRaTrack : IGalriRaTrack
    {
        #region Constructors

        /// <summary>
        /// Constructs a new instance of the
        /// <see cref="GalriRaTrack"/> class for the
        /// provided <paramref name="trackHeaderBox"/> and
        /// <paramref name="mediaBox"/>.
        /// </summary>
        /// <param name="trackHeaderBox">Track header box.</param>
        /// <param name="mediaBox">Media box.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="trackHeaderBox"/> is null.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="mediaBox"/> is null.
        /// </exception>
        public GalriRaTrack(TrackHeaderBox trackHeaderBox,
                               MediaBox mediaBox)
        {
            // A null argument throws here, so every derived box property below can assume both
            // boxes are present.
            TrackHeaderBox = trackHeaderBox ??
                             throw new ArgumentNullException(nameof(trackHeaderBox));
            MediaBox = mediaBox ??
                       throw new ArgumentNullException(nameof(mediaBox));
        }

        #endregion

        #region IGalriRaTrack Members

        /// <inheritdoc />
        public TrackHeaderBox TrackHeaderBox { get; }

        /// <inheritdoc />
        public MediaBox MediaBox { get; }

        /// <inheritdoc />
        public MediaHeaderBox MediaHeaderBox => MediaBox.MediaHeaderBox;

        /// <inheritdoc />
        public HandlerReferenceBox HandlerReferenceBox => MediaBox.HandlerReferenceBox;

        /// <inheritdoc />
        public MediaInformationBox MediaInformationBox => MediaBox.MediaInformationBox;

        /// <inheritdoc />
        public DataInformationBox DataInformationBox => MediaInformationBox.DataInformationBox;

        /// <inheritdoc />
        public DataReferenceBox DataReferenceBox => DataInformationBox.DataReferenceBox;

        /// <inheritdoc />
        public IReadOnlyList<DataEntryUrlBox> DataEntryUrlBoxes => DataReferenceBox.Boxes;

        /// <inheritdoc />
        public SampleTableBox<IGalriRaSampleEntry> SampleTableBox => MediaInformationBox.SampleTableBox;

        /// <inheritdoc />
        public SampleDescriptionBox<IGalriRaSampleEntry> SampleDescriptionBox => SampleTableBox.SampleDescription;

        /// <summary>
        /// This assumes the first sample entry is the container box: an empty list throws an index
        /// error, and another entry type throws an invalid cast.
        /// </summary>
        private GalriRaContainerBox GalriRaContainerBox => (GalriRaContainerBox)SampleDescriptionBox.SampleEntries[0];

        /// <inheritdoc />
        public GalriRaVersionInformationBox GalriRaVersionInformationBox => GalriRaContainerBox.GalriRaVersionInformationBox;

        /// <inheritdoc />
        public OutingPropertiesBox OutingPropertiesBox => GalriRaContainerBox.OutingPropertiesBox;

        /// <inheritdoc />
        public UnitsDatabaseBox UnitsDatabaseBox => GalriRaContainerBox.UnitsDatabaseBox;

        /// <inheritdoc />
        public ChannelRatesBox ChannelRatesBox => GalriRaContainerBox.ChannelRatesBox;

        /// <inheritdoc />
        public ChannelPropertiesBox ChannelPropertiesBox => GalriRaContainerBox.ChannelPropertiesBox;

        /// <inheritdoc />
        public EventGroupsBox EventGroupsBox => GalriRaContainerBox.EventGroupsBox;

        /// <inheritdoc />
        public TimeToSampleBox TimeToSampleBox => SampleTableBox.TimeToSample;

        /// <inheritdoc />
        public SampleToChunkBox SampleToChunkBox => SampleTableBox.SampleToChunk;

        /// <inheritdoc />
        public SampleSizeBox SampleSizeBox => SampleTableBox.SampleSize;

        /// <inheritdoc />
        public BaseChunkOffsetBox BaseChunkOffsetBox => SampleTableBox.ChunkOffset;

        #endregion
    }
}
