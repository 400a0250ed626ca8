/*
 * Builds a Track from a track box and its handler reference box, which the caller has already
 * found. It gathers the child boxes it needs in one recursive lookup and reads each with an
 * injected reader. From these it calculates the track's time offset and chunk list, then packs
 * them into the Track. If a required box is missing, the KeyNotFoundException is logged and null
 * is returned; exceptions of other types propagate to the caller.
 */
namespace GalriRa.DataAccess.Mp4.Readers;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.IO;
using Qualefen.Logging;
using DataAccess.Mp4.Boxes;
using DataAccess.Mp4.Boxes.Metadata;
using DataAccess.Mp4.Boxes.Readers;

/// <summary>
/// Represents the track builder based on metadata.
/// </summary>
public class TrackBuilder : ITrackBuilder
{
    /// <summary>
    /// The FourCCs searched for in a single recursive pass over the track's children; the result of
    /// that pass is keyed by these codes.
    /// </summary>
    private static readonly string[] s_boxTypes = [FourCCs.MediaHeader, FourCCs.TimeToSample, FourCCs.EditList,
        FourCCs.SampleSize, FourCCs.ChunkOffset, FourCCs.LargeChunkOffset, FourCCs.SampleToChunk];
    /// <summary>
    /// Each dependency is injected, and the constructor throws if any of them is null.
    /// </summary>
    private readonly ITrackOffsetCalculator m_trackOffsetCalculator;
    private readonly IMediaHeaderBoxReader m_mediaHeaderBoxReader;
    private readonly IEditListBoxReader m_editListBoxReader;
    private readonly IChunkOffsetBoxReader m_chunkOffsetBoxReader;
    private readonly ILargeChunkOffsetBoxReader m_largeChunkOffsetBoxReader;
    private readonly IChunkCalculator m_chunkCalculator;
    private readonly ITimeToSampleBoxReader m_timeToSampleBoxReader;
    private readonly ISampleSizeBoxReader m_sampleSizeBoxReader;
    private readonly ISampleToChunkBoxReader m_sampleToChunkBoxReader;
    private readonly ILogger m_logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="TrackBuilder"/> class.
    /// </summary>
    /// <param name="trackOffsetCalculator">The track offset calculator.</param>
    /// <param name="mediaHeaderBoxReader">The media header box reader.</param>
    /// <param name="editListBoxReader">The edit list box reader.</param>
    /// <param name="chunkOffsetBoxReader">The chunk offset box reader.</param>
    /// <param name="largeChunkOffsetBoxReader">The large chunk offset box reader.</param>
    /// <param name="chunkCalculator">The chunk calculator.</param>
    /// <param name="timeToSampleBoxReader">The time to sample box reader.</param>
    /// <param name="sampleSizeBoxReader">The sample size box reader.</param>
    /// <param name="sampleToChunkBoxReader">The sample to chunk box reader.</param>
    /// <param name="logger">The logger.</param>
    public TrackBuilder(ITrackOffsetCalculator trackOffsetCalculator, IMediaHeaderBoxReader mediaHeaderBoxReader,
        IEditListBoxReader editListBoxReader, IChunkOffsetBoxReader chunkOffsetBoxReader,
        ILargeChunkOffsetBoxReader largeChunkOffsetBoxReader, IChunkCalculator chunkCalculator,
        ITimeToSampleBoxReader timeToSampleBoxReader, ISampleSizeBoxReader sampleSizeBoxReader,
        ISampleToChunkBoxReader sampleToChunkBoxReader, ILogger logger)
    {
        m_trackOffsetCalculator = trackOffsetCalculator.ThrowIfNull(nameof(trackOffsetCalculator));
        m_mediaHeaderBoxReader = mediaHeaderBoxReader.ThrowIfNull(nameof(mediaHeaderBoxReader));
        m_editListBoxReader = editListBoxReader.ThrowIfNull(nameof(editListBoxReader));
        m_chunkOffsetBoxReader = chunkOffsetBoxReader.ThrowIfNull(nameof(chunkOffsetBoxReader));
        m_largeChunkOffsetBoxReader = largeChunkOffsetBoxReader.ThrowIfNull(nameof(largeChunkOffsetBoxReader));
        m_chunkCalculator = chunkCalculator.ThrowIfNull(nameof(chunkCalculator));
        m_timeToSampleBoxReader = timeToSampleBoxReader.ThrowIfNull(nameof(timeToSampleBoxReader));
        m_sampleSizeBoxReader = sampleSizeBoxReader.ThrowIfNull(nameof(sampleSizeBoxReader));
        m_sampleToChunkBoxReader = sampleToChunkBoxReader.ThrowIfNull(nameof(sampleToChunkBoxReader));
        m_logger = logger.ThrowIfNull(nameof(logger));
    }

    /// <summary>
    /// Builds the track based on the specified track and stream reader.
    /// </summary>
    /// <param name="trackFound">The track found.</param>
    /// <param name="movieHeaderBox">The movie header box.</param>
    /// <param name="streamReader">The stream reader.</param>
    /// <returns>The track.</returns>
    public Track? Build((BoxMetadata? trackBoxMetadata, HandlerReferenceBox? handlerReferenceBox) trackFound, MovieHeaderBox movieHeaderBox,
        IStreamReader streamReader)
    {
        // The tuple and its members may be null and are not checked here; a tuple with both
        // members null skips straight to the final return of null.
        movieHeaderBox.ThrowIfNull(nameof(movieHeaderBox));
        streamReader.ThrowIfNull(nameof(streamReader));

        (BoxMetadata? trackBoxMetadata, HandlerReferenceBox? handlerReferenceBox) = trackFound;
        if (trackBoxMetadata is not null || handlerReferenceBox is not null)
        {
            // Each required box below is fetched with the dictionary indexer plus a null check, so
            // an absent key or a null entry both end in a KeyNotFoundException, which the catch
            // block logs.
            IReadOnlyDictionary<string, BoxMetadata?> trackChildren = trackFound.trackBoxMetadata!.Children.GetRecursiveFirstsOrDefaults(s_boxTypes);

            try
            {
                BoxMetadata mediaHeaderBoxMetadata = trackChildren[FourCCs.MediaHeader] ?? throw new KeyNotFoundException(FourCCs.MediaHeader);
                BoxMetadata timeToSampleBoxMetadata = trackChildren[FourCCs.TimeToSample] ?? throw new KeyNotFoundException(FourCCs.TimeToSample);
                BoxMetadata sampleSizeBoxMetadata = trackChildren[FourCCs.SampleSize] ?? throw new KeyNotFoundException(FourCCs.SampleSize);
                BoxMetadata sampleToChunkBoxMetadata = trackChildren[FourCCs.SampleToChunk] ?? throw new KeyNotFoundException(FourCCs.SampleToChunk);
                // A null edit list entry is allowed and does not throw; the offset calculation
                // then gets a null edit list.
                BoxMetadata? editListBoxMetadata = trackChildren[FourCCs.EditList];
                BoxMetadata? chunkOffsetTestBoxMetadata = null;
                BaseChunkOffsetBox? chunkOffsetBoxBase = null;

                // The 32-bit chunk offset box is tried first, and ContainsKey guards the indexer,
                // so a missing key falls through to the 64-bit box rather than throwing.
                if (trackChildren.ContainsKey(FourCCs.ChunkOffset))
                {
                    chunkOffsetTestBoxMetadata = trackChildren[FourCCs.ChunkOffset];
                    if (chunkOffsetTestBoxMetadata is not null)
                    {
                        chunkOffsetBoxBase = m_chunkOffsetBoxReader.Read(chunkOffsetTestBoxMetadata, streamReader);
                    }
                }

                // This runs when the 32-bit box is absent or its reader returned null; a large
                // chunk offset box is then required, and the exception message names both codes.
                if (chunkOffsetBoxBase is null)
                {
                    chunkOffsetTestBoxMetadata = trackChildren[FourCCs.LargeChunkOffset] ?? throw new KeyNotFoundException($"{FourCCs.ChunkOffset} or {FourCCs.LargeChunkOffset}");
                    chunkOffsetBoxBase = m_largeChunkOffsetBoxReader.Read(chunkOffsetTestBoxMetadata, streamReader);
                }

                // The large chunk offset reader may also return null, and that yields null without
                // anything being logged.
                if (chunkOffsetBoxBase is null)
                {
                    return null;
                }

                MediaHeaderBox mediaHeaderBox = m_mediaHeaderBoxReader.Read(mediaHeaderBoxMetadata, streamReader);
                EditListBox? editListBox = null;
                if (editListBoxMetadata is not null)
                {
                    editListBox = m_editListBoxReader.Read(editListBoxMetadata, streamReader);
                }

                // Needs the media header, the optional edit list and the movie header, so those
                // must be read before this call.
                double trackOffset = m_trackOffsetCalculator.Calculate(editListBox, mediaHeaderBox, movieHeaderBox);
                TimeToSampleBox timeToSampleBox = m_timeToSampleBoxReader.Read(timeToSampleBoxMetadata, streamReader);
                SampleSizeBox sampleSizeBox = m_sampleSizeBoxReader.Read(sampleSizeBoxMetadata, streamReader);
                SampleToChunkBox sampleToChunkBox = m_sampleToChunkBoxReader.Read(sampleToChunkBoxMetadata, streamReader);
                // Combines sample sizes, chunk offsets from either box type, and the
                // sample-to-chunk runs into the track's chunk list.
                IReadOnlyList<Chunk> chunks = m_chunkCalculator.Calculate(sampleSizeBox, chunkOffsetBoxBase, sampleToChunkBox);
                var track = new Track(
                    trackFound.handlerReferenceBox!.HandlerTypeFourCC,
                    trackOffset,
                    chunks,
                    trackFound.trackBoxMetadata,
                    mediaHeaderBox,
                    timeToSampleBox,
                    sampleSizeBox,
                    chunkOffsetBoxBase,
                    editListBox);
                return track;
            }
            catch (KeyNotFoundException exception)
            {
                // Logging swallows the exception, so control reaches the final return and the
                // caller receives null rather than an error.
                m_logger.LogException(exception);
            }
        }

        // Reached when both tuple members are null, or after a logged KeyNotFoundException.
        return null;
    }

    /// <summary>
    /// Builds the track based on the specified track and stream reader.
    /// </summary>
    /// <param name="trackFound">The track found.</param>
    /// <param name="streamReader">The stream reader.</param>
    /// <returns>The track.</returns>
    [ExcludeFromCodeCoverage]
    public Track? Build((BoxMetadata? trackBoxMetadata, HandlerReferenceBox? handlerReferenceBox) trackFound, IStreamReader streamReader) =>
        Build(trackFound, new MovieHeaderBox(null!, 0, 0, 0, 0, 0, 0, 0, null!, 0U), streamReader);
}
