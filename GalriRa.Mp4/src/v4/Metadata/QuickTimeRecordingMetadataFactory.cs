using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalriRa.Mp4.v4.Metadata
{
    /// <inheritdoc/>
    public class QuickTimeRecordingMetadataFactory : IQuickTimeRecordingMetadataFactory
    {
        private const char s_outingIdOffsetSeparator = '_';
        private const string s_titleMetadataKey = "com.apple.quicktime.displayname";
        private const string s_identifierMetadataKey = "com.apple.quicktime.content.identifier";

        private readonly Func<Guid, long, IRecordingMetadata> m_recordingMetadataFactory;

        /// <summary>
        /// Initialises a new instance of the <see cref="QuickTimeRecordingMetadataFactory"/> class.
        /// </summary>
        /// <param name="recordingMetadataFactory">A factory for <see cref="IRecordingMetadata"/> objects.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when recordingMetadataFactory is null.
        /// </exception>
        public QuickTimeRecordingMetadataFactory(Func<Guid, long, IRecordingMetadata> recordingMetadataFactory)
        {
            m_recordingMetadataFactory = recordingMetadataFactory
                .ThrowIfNull(nameof(recordingMetadataFactory));
        }

        /// <inheritdoc/>
        public IRecordingMetadata Create(IReadOnlyDictionary<string, string> quickTimeMetadata)
        {
            quickTimeMetadata.ThrowIfNull(nameof(quickTimeMetadata));

            // The identifier entry is required; the title entry is never read back.
            if (!quickTimeMetadata.TryGetValue(s_identifierMetadataKey, out string? identifier))
            {
                throw new ArgumentException($"{s_identifierMetadataKey} does not have a value.", nameof(quickTimeMetadata));
            }

            // Expected form is "<guid>_<ticks>". Any extra underscore makes more than two parts
            // and is rejected.
            string[] identifierMetadataComponents = identifier.Split(s_outingIdOffsetSeparator);
            if (identifierMetadataComponents.Length != 2)
            {
                throw new ArgumentException(
                    $"The identifier metadata value should contain the outing ID and the video-to-outing start time offset separated by an underscore.",
                    nameof(quickTimeMetadata));
            }

            bool isValidOutingId = Guid.TryParse(identifierMetadataComponents[0], out Guid outingId);
            if (!isValidOutingId)
            {
                throw new ArgumentException(
                    $"The identifier metadata value does not contain a valid outing ID.",
                    nameof(quickTimeMetadata));
            }

            // The offset is parsed with the current culture, while Create writes it with the
            // invariant culture.
            bool isValidVideoStartOffset = long.TryParse(identifierMetadataComponents[1], out long videoStartOffset);
            if (!isValidVideoStartOffset)
            {
                throw new ArgumentException(
                    $"The identifier metadata value does not contain a valid video to outing start time offset.",
                    nameof(quickTimeMetadata));
            }

            // The offset is passed on as a raw tick count, not as a TimeSpan.
            return m_recordingMetadataFactory.Invoke(outingId, videoStartOffset);
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<string, string> Create(Guid outingId, TimeSpan offsetOfVideoToOutingStart)
        {
            // Create(Guid, TimeSpan) is the inverse of Create(IReadOnlyDictionary): the identifier
            // it writes parses back into the same outing ID and tick offset.
            string outingIdAsString = outingId.ToString();
            var metadata = new Dictionary<string, string>(2)
            {
                // When VLC sees the Identifier attribute, it shows it instead of the filename, so the Title attribute is being
                // set to a value that will look the same as having no Title attribute if it is displayed.
                { s_titleMetadataKey, outingIdAsString },

                // We are storing the outing start offset here because typing in '_' has this curious effect on AtomicParsley
                // where it only writes the text before the '_' to the file as a NULL terminated string, which messes up the 
                // Title attribute and the Comments attribute - they are both empty when read by FFProbe. However, if we save it
                // by itself it is OK, and you can save the outing ID and the outing start offset in the same attribute provided 
                // the '_' gets typed in at a different time than the 'anything before the _ is appended to the file'.
                { s_identifierMetadataKey, outingIdAsString + s_outingIdOffsetSeparator + offsetOfVideoToOutingStart.Ticks.ToString(CultureInfo.InvariantCulture) },
            };

            return metadata;
        }
    }
}
