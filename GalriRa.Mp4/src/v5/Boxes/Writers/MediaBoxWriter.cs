/*
 * Writes a media box whose body is three child boxes, each produced by its own injected writer:
 * the media header, then the handler reference, then the media information box. The base BoxWriter
 * is given the standard header writer, and WriteBox supplies only the body, which holds nothing
 * but these children.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <summary>
    /// Writer for <see cref="MediaBox"/>
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "For layout consistency.")]
    public class MediaBoxWriter : BoxWriter<MediaBox>, IMediaBoxWriter
    {
        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        public MediaBoxWriter(
            IStandardHeaderWriter standardHeaderWriter,
            IMediaHeaderBoxWriter mediaHeaderBoxWriter,
            IHandlerReferenceBoxWriter handlerReferenceBoxWriter,
            IMediaInformationBoxWriter mediaInformationBoxWriter
        ) : base(standardHeaderWriter)
        {
            // Each child writer is null-checked here, so WriteBox can call all three without
            // checks of its own.
            m_mediaHeaderBoxWriter = mediaHeaderBoxWriter ?? throw new ArgumentNullException(nameof(mediaHeaderBoxWriter));
            m_handlerReferenceBoxWriter = handlerReferenceBoxWriter ?? throw new ArgumentNullException(nameof(handlerReferenceBoxWriter));
            m_mediaInformationBoxWriter = mediaInformationBoxWriter ?? throw new ArgumentNullException(nameof(mediaInformationBoxWriter));
        }

        /// <inheritdoc/>
        protected override void WriteBox([ValidatedNotNull] IStreamWriter streamWriter, [ValidatedNotNull] MediaBox box)
        {
            // The children land in the stream in exactly the order of these three calls, so
            // reordering them changes the file layout. Each child writer gets the same stream
            // writer and appends after the previous child.
            m_mediaHeaderBoxWriter.Write(streamWriter, box.MediaHeaderBox);
            m_handlerReferenceBoxWriter.Write(streamWriter, box.HandlerReferenceBox);
            m_mediaInformationBoxWriter.Write(streamWriter, box.MediaInformationBox);
        }

        private readonly IMediaHeaderBoxWriter m_mediaHeaderBoxWriter;
        private readonly IHandlerReferenceBoxWriter m_handlerReferenceBoxWriter;
        private readonly IMediaInformationBoxWriter m_mediaInformationBoxWriter;
    }
}
