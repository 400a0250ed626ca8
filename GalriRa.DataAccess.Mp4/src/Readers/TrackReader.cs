namespace GalriRa.DataAccess.Mp4.Readers;

using System.Collections.Generic;
using System.Threading;
using global::Qualefen.Extensions;
using global::Qualefen.IO;

/// <summary>
/// Reads tracks from the MP4 file.
/// </summary>
public class TrackReader : ITrackReader
{
    private readonly Boxes.Readers.IMovieHeaderBoxReader m_movieHeaderBoxReader;
    private readonly Boxes.Readers.IHandlerReferenceReader m_handlerReferenceReader;
    private readonly ITrackBuilder m_trackBuilder;


    /// <summary>
    /// Initializes a new instance of the <see cref="TrackReader"/> class.
    /// </summary>
    /// <param name="movieHeaderBoxReader">The movie header box reader.</param>
    /// <param name="handlerReferenceReader">The handler reference reader.</param>
    /// <param name="trackBuilder">The track builder.</param>
    public TrackReader(Boxes.Readers.IMovieHeaderBoxReader movieHeaderBoxReader, Boxes.Readers.IHandlerReferenceReader handlerReferenceReader,
        ITrackBuilder trackBuilder)
    {
        m_movieHeaderBoxReader = movieHeaderBoxReader.ThrowIfNull(nameof(movieHeaderBoxReader));
        m_handlerReferenceReader = handlerReferenceReader.ThrowIfNull(nameof(handlerReferenceReader));
        m_trackBuilder = trackBuilder.ThrowIfNull(nameof(trackBuilder));
    }

    /// <summary>
    /// Attempts to extract the track from the MP4 file.
    /// </summary>
    /// <param name="mp4File">The MP4 file.</param>
    /// <param name="streamReader">The stream reader.</param>
    /// <param name="handlerTypeFourCC">The handler type four CC.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>True if the extraction was successful; otherwise, false.</returns>
    public (bool extracted, Track? track) TryExtract(IMp4File mp4File, IStreamReader streamReader, string handlerTypeFourCC, CancellationToken cancellationToken = default)
    {
        // A missing movie box, a missing movie header, or no matching track all produce a null
        // track and extracted = false. Invalid arguments still throw.
        Track? track = Extract(mp4File, streamReader, handlerTypeFourCC, cancellationToken);
        return (track is not null, track);
    }

    /// <summary>
    /// Extracts the track from the MP4 file.
    /// </summary>
    /// <param name="mp4File">The MP4 file.</param>
    /// <param name="streamReader">The stream reader.</param>
    /// <param name="handlerTypeFourCC">The handler type four CC.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="handlerTypeFourCC"/> is null, empty, or white space.
    /// </exception>
    /// <returns>The track.</returns>
    private Track? Extract(IMp4File mp4File, IStreamReader streamReader, string handlerTypeFourCC, CancellationToken cancellationToken)
    {
        mp4File.ThrowIfNull(nameof(mp4File));
        streamReader.ThrowIfNull(nameof(streamReader));
        handlerTypeFourCC.ThrowIfNullOrWhiteSpace(nameof(handlerTypeFourCC));

        // Only the first root box of the movie type is searched.
        Boxes.Metadata.BoxMetadata? movieBoxMetadata = mp4File.RootBoxes.GetFirstOrDefault(FourCCs.Movie);
        if (movieBoxMetadata is null)
        {
            return null;
        }

        // Children may be null here, and that case is treated the same as a missing movie header.
        Boxes.Metadata.BoxMetadata? movieHeaderBoxMetadata = movieBoxMetadata.Children?.GetFirstOrDefault(FourCCs.MovieHeader);
        if (movieHeaderBoxMetadata is null)
        {
            return null;
        }

        // The movie header is read before the track search, so it is read even when no track ends
        // up matching.
        Boxes.MovieHeaderBox movieHeaderBox = m_movieHeaderBoxReader.Read(movieHeaderBoxMetadata, streamReader);
        (Boxes.Metadata.BoxMetadata? trackBoxMetadata, Boxes.HandlerReferenceBox? handlerReferenceBox) trackFound = (null, null);
        (bool found, IReadOnlyList<Boxes.Metadata.BoxMetadata>? trackBoxMetadata) trackChildren = movieBoxMetadata.Children!.TryGet(FourCCs.Track);
        if (trackChildren.found)
        {
            foreach (Boxes.Metadata.BoxMetadata boxMetadata in trackChildren.trackBoxMetadata!)
            {
                // Cancellation is checked once per track, before its handler box is read.
                cancellationToken.ThrowIfCancellationRequested();
                Boxes.Metadata.IReadOnlyBoxMetadataCollection? boxChildren = boxMetadata.Children;
                if (boxChildren is not null)
                {
                    // The handler box may sit at any depth under the track, and the first one
                    // found decides the track's media kind.
                    Boxes.Metadata.BoxMetadata? handlerReferenceBoxMetadata = boxChildren.GetRecursiveFirstOrDefault(FourCCs.HandlerReference);
                    // The reader is handed a possibly null metadata value, and a null result
                    // simply skips the track.
                    Boxes.HandlerReferenceBox? handlerReferenceBox = m_handlerReferenceReader.Read(handlerReferenceBoxMetadata, streamReader);
                    // The comparison is ordinal and case-sensitive. The first track that matches
                    // wins.
                    if (handlerReferenceBox?.HandlerTypeFourCC == handlerTypeFourCC)
                    {
                        trackFound = (boxMetadata, handlerReferenceBox);
                        break;
                    }
                }
            }
        }

        // When nothing matched, (null, null) is passed, and Build returns null for that input.
        return m_trackBuilder.Build(trackFound, movieHeaderBox, streamReader);
    }
}
