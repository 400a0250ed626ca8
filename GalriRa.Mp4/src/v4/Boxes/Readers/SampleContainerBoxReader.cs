/*
 * Builds a SampleContainerBox from a sample entry by finding three required child boxes by their
 * four-character types, 'mrlh', 'mrlv' and 'mrld', and passing each child's metadata, with the one
 * shared stream reader, to the matching injected reader. The overridden Read receives the data
 * reference index and the child metadata from the SampleEntryBoxReader base. All three children
 * are looked up and checked before any content is read, so a missing child fails with
 * Mp4ReadException before any child reader runs.
 */
namespace GalriRa.Mp4.v4.Boxes.Readers
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using GalriRa.DataAccess.Mp4;
    using GalriRa.DataAccess.Mp4.Boxes;
    using GalriRa.DataAccess.Mp4.Boxes.Metadata;
    using GalriRa.DataAccess.Mp4.Boxes.Readers;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.IO;

    /// <summary>
    /// Represents a <see cref="SampleContainerBox"/> reader.
    /// </summary>
    public class SampleContainerBoxReader : SampleEntryBoxReader<SampleContainerBox>, ISampleContainerBoxReader
    {
        #region Fields

        /// <summary>
        /// Readers for the three children, each called with that child's metadata and the shared
        /// stream.
        /// </summary>
        private readonly IHeaderBoxReader m_headerBoxReader;
        private readonly IValuesBoxReader m_valuesBoxReader;
        private readonly IDictionaryBoxReader m_dictionaryBoxReader;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SampleContainerBoxReader"/> class.
        /// </summary>
        /// <param name="headerBoxReader">An instance of <see cref="IHeaderBoxReader"/>.</param>
        /// <param name="valuesBoxReader">An instance of <see cref="IValuesBoxReader"/>.</param>
        /// <param name="dictionaryBoxReader">An instance of <see cref="IDictionaryBoxReader"/>.</param>
        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        public SampleContainerBoxReader(
            IHeaderBoxReader headerBoxReader,
            IValuesBoxReader valuesBoxReader,
            IDictionaryBoxReader dictionaryBoxReader)
        {
            m_headerBoxReader = headerBoxReader ?? throw new ArgumentNullException(nameof(headerBoxReader));
            m_valuesBoxReader = valuesBoxReader ?? throw new ArgumentNullException(nameof(valuesBoxReader));
            m_dictionaryBoxReader = dictionaryBoxReader ?? throw new ArgumentNullException(nameof(dictionaryBoxReader));
        }

        #endregion

        #region Methods

        /// <exception cref="ArgumentNullException">Parameter cannot be null.</exception>
        /// <exception cref="Mp4ReadException">Error when reading box.</exception>
        /// <inheritdoc/>
        protected override SampleContainerBox? Read([ValidatedNotNull] IStreamReader streamReader, UInt16 dataReferenceIndex, IReadOnlyBoxMetadataCollection? children)
        {
            // A container without children cannot hold the three required boxes, so it is rejected
            // rather than returned empty.
            if (children == null)
            {
                throw new Mp4ReadException($"Cannot read an {nameof(SampleContainerBox)} that has no children.");
            }

            // Only the first child of each type is used, and any later duplicates are ignored.
            BoxMetadata? headerBoxMetadata = children.GetFirstOrDefault("mrlh");

            if (headerBoxMetadata == null)
            {
                throw new Mp4ReadException("Failed to find the 'mrlh' box metadata.");
            }

            BoxMetadata? valuesBoxMetadata = children.GetFirstOrDefault("mrlv");

            if (valuesBoxMetadata == null)
            {
                throw new Mp4ReadException("Failed to find the 'mrlv' box metadata.");
            }

            BoxMetadata? dictionaryBoxMetadata = children.GetFirstOrDefault("mrld");

            if (dictionaryBoxMetadata == null)
            {
                throw new Mp4ReadException("Failed to find the 'mrld' box metadata.");
            }

            // The header and dictionary readers seek to their own content offsets before reading,
            // so their results do not depend on the children's physical order in the file.
            HeaderBox? headerBox = m_headerBoxReader.Read(headerBoxMetadata, streamReader);
            ValuesBox? valuesBox = m_valuesBoxReader.Read(valuesBoxMetadata, streamReader);
            DictionaryBox? dictionaryBox = m_dictionaryBoxReader.Read(dictionaryBoxMetadata, streamReader);

            // The sub-readers' results are passed through as they come back, including their
            // nullable types.
            return new SampleContainerBox(
                dataReferenceIndex,
                headerBox,
                valuesBox,
                dictionaryBox);
        }

        #endregion
    }
}
