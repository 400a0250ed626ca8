using Qualefen.Media;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalriRa.Mp4.v4.Metadata
{
    /// <inheritdoc/>
    public class RecordingMetadata : IRecordingMetadata
    {
        /// <summary>
        /// This separator must match the one the metadata factory splits on, or written identifiers
        /// cannot be parsed back.
        /// </summary>
        private const char s_outingIdOffsetSeparator = '_';

        /// <summary>
        /// Initialises a new instance of the <see cref="RecordingMetadata"/> class.
        /// </summary>
        /// <param name="outingId">The outing ID.</param>
        /// <param name="offsetOfVideoToOutingStart">
        /// The offset of the video to outing start (default 0).
        /// </param>
        public RecordingMetadata(Guid outingId, long offsetOfVideoToOutingStart = 0)
        {
            OutingId = outingId;
            OffsetOfVideoToOutingStart = offsetOfVideoToOutingStart;

            // When VLC sees the Identifier attribute, it shows it instead of the filename, so the Title attribute is being
            // set to a value that will look the same as having no Title attribute if it is displayed.
            TitleValue = OutingId.ToString();

            // We are storing the outing start offset here because typing in '_' has this curious effect on AtomicParsley
            // where it only writes the text before the '_' to the file as a NULL terminated string, which messes up the 
            // Title attribute and the Comments attribute - they are both empty when read by FFProbe. However, if we save it
            // by itself it is OK, and you can save the outing ID and the outing start offset in the same attribute provided 
            // the '_' gets typed in at a different time than the 'anything before the _ is appended to the file'.
            IdentifierValue = $"{OutingId}{s_outingIdOffsetSeparator}{OffsetOfVideoToOutingStart.ToString(CultureInfo.InvariantCulture)}";
        }

        /// <inheritdoc/>
        public Guid OutingId { get; }

        /// <inheritdoc/>
        public long OffsetOfVideoToOutingStart { get; }

        /// <inheritdoc/>
        public string TitleValue { get; }

        /// <inheritdoc/>
        public string IdentifierValue { get; }

        /// <inheritdoc/>
        public Dictionary<QuickTimeMetadataKey, string> GetMetadata()
        {
            // Both entries are rebuilt from the values computed in the constructor, so the result
            // always has exactly these two keys.
            var metadata = new Dictionary<QuickTimeMetadataKey, string>(2)
            {
                { QuickTimeMetadataKey.Title, TitleValue },
                { QuickTimeMetadataKey.Identifier, IdentifierValue },
            };

            return metadata;
        }
    }
}
