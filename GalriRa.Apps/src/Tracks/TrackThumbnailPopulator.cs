/*
 * Draws SVG and PNG thumbnails of a track's route and stores them as attachments of the track. The
 * GPS points of all segments are turned into one 256 by 256 path, framed by the definition's
 * minimum and maximum points. The same path is rendered by both image generators. Each image is
 * written to the local storage location for its attachment name. On success that name is added to
 * the track's attachments; on failure it is logged instead.
 */
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Media.Thumbnails;
using GalriRa.Geo.Tracks;
using GalriRa.Persistence.Documents;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Apps.Tracks
{
    public class TrackThumbnailPopulator : ITrackThumbnailPopulator
    {
        private readonly Lazy<IThumbnailPathGenerator> m_thumbnailPathGenerator;
        private readonly Lazy<IThumbnailImageGenerator> m_pngThumbnailImageGenerator;
        private readonly Lazy<IThumbnailImageGenerator> m_svgThumbnailImageGenerator;

        private readonly Lazy<IDocumentAttachmentLocator> m_documentAttachmentLocator;
        private readonly Lazy<ILogger> m_logger;

        public TrackThumbnailPopulator
        (
            ThumbnailPathGeneratorFactory thumbnailPathGeneratorFactory,
            SvgThumbnailImageGeneratorFactory svgThumbnailImageGeneratorFactory,
            PngThumbnailImageGeneratorFactory pngThumbnailImageGeneratorFactory,
            Lazy<IDocumentAttachmentLocator> documentAttachmentLocator,
            Lazy<ILogger> logger
        )
        {
            // The factories are checked here, even though they are first called later, inside the
            // lazies below.
            _ = thumbnailPathGeneratorFactory ?? throw new ArgumentNullException(nameof(thumbnailPathGeneratorFactory));
            _ = svgThumbnailImageGeneratorFactory ?? throw new ArgumentNullException(nameof(svgThumbnailImageGeneratorFactory));
            _ = pngThumbnailImageGeneratorFactory ?? throw new ArgumentNullException(nameof(pngThumbnailImageGeneratorFactory));

            m_documentAttachmentLocator = documentAttachmentLocator ?? throw new ArgumentNullException(nameof(documentAttachmentLocator));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // Each generator is created on first use for a 256 by 256 thumbnail. The null
            // arguments are passed to the image generator factories as they are.
            m_thumbnailPathGenerator = new Lazy<IThumbnailPathGenerator>(() => thumbnailPathGeneratorFactory(256, 256));
            m_svgThumbnailImageGenerator = new Lazy<IThumbnailImageGenerator>(() => svgThumbnailImageGeneratorFactory(256, 256, null, null, null, null));
            m_pngThumbnailImageGenerator = new Lazy<IThumbnailImageGenerator>(() => pngThumbnailImageGeneratorFactory(256, 256, null, null, null, null));
        }

        public bool TryPopulate(ITrack track)
        {
            if (track is null)
            {
                throw new ArgumentNullException(nameof(track));
            }

            ITrackDefinition? trackDefinition = track.TrackDefinition.Value;

            // A track with no definition yields false without drawing anything.
            return trackDefinition is not null && TryPopulate(track, trackDefinition);
        }

        public bool TryPopulate(ITrack track, ITrackDefinition trackDefinition)
        {
            if (track is null)
            {
                throw new ArgumentNullException(nameof(track));
            }

            if (trackDefinition is null)
            {
                throw new ArgumentNullException(nameof(trackDefinition));
            }

            bool svgSuccess = false, pngSuccess = false;

            // All three parts are needed: the two bounds frame the path and the segments supply
            // its points.
            if (trackDefinition.MaximumPoint is not null && trackDefinition.MinimumPoint is not null && trackDefinition.Segments is not null)
            {
                List<GalriRa.Geo.Geodetics.IGpsPoint> gpsPoints = trackDefinition.Segments
                    .SelectMany(s => s.Points)
                    .Select(p => p.GpsPoint).ToList();

                // Points are counted across all segments, so two segments with one point each are
                // enough, while a single point is not.
                if (gpsPoints.Count >= 2)
                {
                    IReadOnlyList<GalriRa.Drawing.CartesianPoint>? path = m_thumbnailPathGenerator.Value.CreatePath(gpsPoints, trackDefinition.MinimumPoint, trackDefinition.MaximumPoint);

                    if (path is not null)
                    {
                        // The two formats are tried independently, so a failed SVG does not stop
                        // the PNG.
                        svgSuccess = TryGenerateAndPersist(track, track.Thumbnails.SvgThumbnail, m_svgThumbnailImageGenerator, path);
                        pngSuccess = TryGenerateAndPersist(track, track.Thumbnails.PngThumbnail, m_pngThumbnailImageGenerator, path);
                    }
                }
            }

            // True when at least one thumbnail was written. False covers both failed drawing and
            // drawing that was skipped.
            return svgSuccess || pngSuccess;
        }

        private bool TryGenerateAndPersist(ITrack track, IThumbnail thumbnail, Lazy<IThumbnailImageGenerator> thumbnailImageGenerator, IReadOnlyList<GalriRa.Drawing.CartesianPoint> path)
        {
            string documentAttachmentName = thumbnail.FileName;
            // The file path comes from the track id and the thumbnail's file name, and that same
            // name is the one registered as an attachment.
            string thumbnailFilePath = m_documentAttachmentLocator.Value.GetAttachmentLocalStorageName(track.Id, documentAttachmentName);
            bool success = thumbnailImageGenerator.Value.TryGenerateAndPersist(path, thumbnailFilePath);

            if (success)
            {
                track.Attachments.TryAdd(documentAttachmentName);
            }
            else
            {
                m_logger.Value.Log(LogSeverity.Error, $"Failed to generate thumbnail {documentAttachmentName}.");
            }

            return success;
        }
    }
}
