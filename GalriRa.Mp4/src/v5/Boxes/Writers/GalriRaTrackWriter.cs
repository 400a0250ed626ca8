/*
 * Adds a track to an existing MP4 file in place, using the moov box, its last trak and its udta
 * box. A new trak made of a track header and a media box is written over the last trak when that
 * trak's type is "ctbx", and right after it otherwise. The udta bytes, read beforehand, follow the
 * new trak, and the file is cut at that point. The trak and moov size fields are patched last,
 * once the track's length is known. Legacy recordings that the optimizer accepts are rewritten and
 * re-read first.
 */
using System.IO;
using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Headers;
using GalriRa.Mp4.v4;

using Autofac.Features.OwnedInstances;

using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    public class GalriRaTrackWriter : IGalriRaTrackWriter
    {
        private readonly IFiles m_files;
        private readonly StreamWriterFactory m_streamWriterFactory;
        private readonly StreamReaderFactory m_streamReaderFactory;
        private readonly IFourCCInterpreter m_fourCCInterpreter;
        private readonly IStandardHeaderWriter m_standardHeaderWriter;
        private readonly ILegacyRecordingOptimizer m_legacyRecordingOptimizer;
        /// <summary>
        /// Resolved only when a legacy recording has been optimised and has to be read again.
        /// </summary>
        private readonly Lazy<IMp4FileReader> m_mp4FileReader;
        private readonly ITrackHeaderBoxWriter m_trackHeaderBoxWriter;
        private readonly IMediaBoxWriter m_mediaBoxWriter;

        public GalriRaTrackWriter(
            IFiles files, 
            StreamWriterFactory streamWriterFactory, 
            StreamReaderFactory streamReaderFactory, 
            IFourCCInterpreter fourCCInterpreter, 
            IStandardHeaderWriter standardHeaderWriter, 
            ILegacyRecordingOptimizer legacyRecordingOptimizer, 
            Lazy<IMp4FileReader> mp4FileReader,
            ITrackHeaderBoxWriter trackHeaderBoxWriter, 
            IMediaBoxWriter mediaBoxWriter)
        {
            m_files = files.ThrowIfNull(nameof(files));
            m_streamWriterFactory = streamWriterFactory.ThrowIfNull(nameof(streamWriterFactory));
            m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
            m_fourCCInterpreter = fourCCInterpreter.ThrowIfNull(nameof(fourCCInterpreter));
            m_standardHeaderWriter = standardHeaderWriter.ThrowIfNull(nameof(standardHeaderWriter));
            m_legacyRecordingOptimizer = legacyRecordingOptimizer.ThrowIfNull(nameof(legacyRecordingOptimizer));
            m_mp4FileReader = mp4FileReader.ThrowIfNull(nameof(mp4FileReader));
            m_trackHeaderBoxWriter = trackHeaderBoxWriter.ThrowIfNull(nameof(trackHeaderBoxWriter));
            m_mediaBoxWriter = mediaBoxWriter.ThrowIfNull(nameof(mediaBoxWriter));
        }

        public async Task WriteAsync(IGalriRaTrack track, IMp4File mp4File,
            CancellationToken cancellationToken = default)
        {
            track.ThrowIfNull(nameof(track));
            mp4File.ThrowIfNull(nameof(mp4File));

            var filePath = mp4File.FilePath;
            // Optimising needs the file path and disposes the open file first. The root boxes are
            // passed along, and the file is re-read so that later offsets match the rewritten
            // file.
            if (filePath is not null && m_legacyRecordingOptimizer.IsOptimizable(mp4File))
            {
                var rootBoxesToKeep = mp4File.RootBoxes;
                mp4File.Dispose();
                await m_legacyRecordingOptimizer.OptimizeAsync(filePath, rootBoxesToKeep, cancellationToken)
                    .ConfigureAwait(false);
                mp4File = m_mp4FileReader.Value.ReadFromFile(filePath, cancellationToken);
            }
            
            // Each missing structure below ends the write with Mp4ReadException before the file is
            // reopened for writing.
            var boxes = mp4File.RootBoxes;
            if (boxes.Count == 0)
            {
                throw new Mp4ReadException("The MP4 file is corrupted and cannot be read.");
            }

            var moovBox = boxes.GetFirstOrDefault("moov");
            if (moovBox is null)
            {
                throw new Mp4ReadException("The MP4 file did not contain a moov box.");
            }

            var (isFound, moovBoxSubBoxes) = moovBox.Children.TryGet("trak");
            if (!isFound)
            {
                throw new Mp4ReadException("The MP4 file did not contain any tracks.");
            }

            // Only the last trak matters, because the new track either replaces it or follows it.
            var lastTrakBox = moovBoxSubBoxes[^1];

            var udtaBox = moovBox.Children.GetFirstOrDefault("udta");
            if (udtaBox is null)
            {
                throw new Mp4ReadException("The MP4 file did not contain a udta box.");
            }

            // The parsed file is disposed before its path is reopened for reading and writing. Its
            // already-read box offsets and sizes are still used below.
            mp4File.Dispose();

            using var fileStream = m_files.Open(mp4File.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

            using (var streamReaderOwner = m_streamReaderFactory(fileStream, false))
            using (var streamWriterOwner = m_streamWriterFactory(fileStream, false))
            {
                var streamReader = streamReaderOwner.Value;
                var streamWriter = streamWriterOwner.Value;

                // A box header starts with a 4-byte size, so the type code sits 4 bytes past the
                // box offset.
                streamReader.Seek(lastTrakBox.Offset + 4ul,
                    SeekOrigin.Begin);
                var fourCCBytes = streamReader.ReadUnsignedInt();
                var isPartitionedMp4 = m_fourCCInterpreter.ConvertToString(fourCCBytes) ==
                                       "ctbx";
                
                // The udta bytes are copied to memory before writing, because everything from the
                // write offset onward gets overwritten.
                byte[] udtaBoxBytes = new byte[udtaBox.Size];                
                streamReader.Seek(udtaBox.Offset, SeekOrigin.Begin);
                streamReader.ReadRawBytes(udtaBoxBytes);

                ulong writeOffset = isPartitionedMp4
                        ? lastTrakBox.Offset
                        : lastTrakBox.End;

                // Skips the 8 bytes of the trak header, since the trak's size is only known after
                // its contents are written.
                streamWriter.Seek(writeOffset + 8ul, SeekOrigin.Begin);
                m_trackHeaderBoxWriter.Write(streamWriter, track.TrackHeaderBox);
                m_mediaBoxWriter.Write(streamWriter, track.MediaBox);

                // The size includes the reserved header bytes: starting at 2000 and ending at 2500
                // gives a trak size of 500.
                var trackSize = (ulong)streamWriter.Position - writeOffset;

                streamWriter.WriteRawBytes(udtaBoxBytes);
                // Cuts off any old bytes beyond the copied udta, for example when the new trak is
                // shorter than the placeholder it replaced.
                fileStream.SetLength(streamWriter.Position);

                streamWriter.Seek(writeOffset, SeekOrigin.Begin);
                m_standardHeaderWriter.Write("trak", (uint) trackSize, streamWriter);

                // A replaced "ctbx" placeholder trak no longer counts, an appended trak is added
                // to the existing ones; udta keeps its size. Example: 1000 - 300 + 500 = 1200.
                var expectedMoovBoxSize = moovBox.Size - (isPartitionedMp4 ? lastTrakBox.Size : 0ul) + trackSize;

                streamWriter.Seek(moovBox.Offset, SeekOrigin.Begin);
                // Extended headers keep the real size as a 64-bit value after the 4-byte size and
                // 4-byte type, hence the 8-byte skip. Standard headers take the size in their
                // first 32 bits. Any other or missing header type leaves the moov size as it was.
                switch (moovBox.Header?.BoxHeaderType)
                {
                    case BoxHeaderType.Extended:
                        streamWriter.Seek(8L, SeekOrigin.Current);
                        streamWriter.WriteUnsignedLong(expectedMoovBoxSize);
                        break;
                    case BoxHeaderType.Standard:
                        streamWriter.WriteUnsignedInt((uint) expectedMoovBoxSize);
                        break;
                }
            }
        }
    }
}
