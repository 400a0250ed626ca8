/*
 * Draws an outing's GPS track as a 256 by 256 SVG and PNG thumbnail and registers the stored
 * images as outing attachments. Update finds the latitude and longitude channels, then asks the
 * timestamps calculator for a time window. It pairs each latitude reading in that window with the
 * longitude reading at exactly the same time and tracks the bounding box of the resulting points.
 * The path generator scales those points into the image area, each image generator writes its file
 * to the outing's attachment storage location, and failures are logged as warnings rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.DataAccess.Data;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Media.Thumbnails;
using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using GalriRa.Persistence;
using Qualefen.Logging;
using GalriRa.Persistence.Documents;
using Qualefen.Extensions;

namespace GalriRa.Mp4.Outings
{
  public class OutingThumbnailUpdater : IOutingThumbnailUpdater
  {
    private const int s_thumbnailWidth = 256;
    private const int s_thumbnailHeight = 256;
    private readonly GpsPointWithoutAltitudeFactory m_pointFactory;
    private readonly IDocumentAttachmentLocator m_documentAttachmentLocator;
    private readonly Lazy<ILogger> m_logger;
    private readonly IThumbnailPathGenerator m_thumbnailPathGenerator;
    private readonly IPngThumbnailImageGenerator m_pngThumbnailImageGenerator;
    private readonly ISvgThumbnailImageGenerator m_svgThumbnailImageGenerator;
    /// <summary>
    /// The calculator and the logger are Lazy, so each is resolved only on first use. Update
    /// returns before touching the calculator when a GPS channel is missing.
    /// </summary>
    private readonly Lazy<IOutingThumbnailTimestampsCalculator> m_outingThumbnailTimestampsCalculator;

    [Obsolete("Instantiate via Autofac")]
    public OutingThumbnailUpdater(
      GpsPointWithoutAltitudeFactory pointFactory,
      ThumbnailPathGeneratorFactory thumbnailPathGeneratorFactory,
      PngThumbnailImageGeneratorFactory pngThumbnailImageGeneratorFactory,
      SvgThumbnailImageGeneratorFactory svgThumbnailImageGeneratorFactory,
      IDocumentAttachmentLocator documentAttachmentLocator,
      Lazy<IOutingThumbnailTimestampsCalculator> outingThumbnailTimestampsCalculator,
      Lazy<ILogger> logger)
    {
      thumbnailPathGeneratorFactory.ThrowIfNull(nameof(thumbnailPathGeneratorFactory));
      pngThumbnailImageGeneratorFactory.ThrowIfNull(nameof(pngThumbnailImageGeneratorFactory));
      svgThumbnailImageGeneratorFactory.ThrowIfNull(nameof(svgThumbnailImageGeneratorFactory));

      m_pointFactory = pointFactory.ThrowIfNull(nameof(pointFactory));
      m_documentAttachmentLocator = documentAttachmentLocator.ThrowIfNull(nameof(documentAttachmentLocator));
      m_outingThumbnailTimestampsCalculator = outingThumbnailTimestampsCalculator.ThrowIfNull(nameof(outingThumbnailTimestampsCalculator));
      m_logger = logger.ThrowIfNull(nameof(logger));

      // The path and both image generators are built once per updater with the same width and
      // height, so every thumbnail this instance writes shares one size.
      m_thumbnailPathGenerator = thumbnailPathGeneratorFactory(s_thumbnailWidth, s_thumbnailHeight);
      m_pngThumbnailImageGenerator = pngThumbnailImageGeneratorFactory(s_thumbnailWidth, s_thumbnailHeight);
      m_svgThumbnailImageGenerator = svgThumbnailImageGeneratorFactory(s_thumbnailWidth, s_thumbnailHeight);
    }

    public void Update(IOuting outing, IOutingUpdaterCache outingUpdaterCache)
    {
      outing.ThrowIfNull(nameof(outing));
      outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));

      bool isLatitudeChannel;
      IChannel latitudeChannel;
      (isLatitudeChannel, latitudeChannel) = outing.Channels.TryGetLatitudeChannel();
      // Without both channels there is nothing to plot, so the outing's thumbnails and attachments
      // are left untouched.
      if (!isLatitudeChannel)
      {
        return;
      }

      bool isLongitudeChannel;
      IChannel longitudeChannel;
      (isLongitudeChannel, longitudeChannel) = outing.Channels.TryGetLongitudeChannel();
      if (!isLongitudeChannel)
      {
        return;
      }

      (TimeSpan startTime, TimeSpan endTime) = m_outingThumbnailTimestampsCalculator.Value.Calculate(outing, outingUpdaterCache);

      // Only readings in the half-open window start <= time < end are kept, sorted by time so the
      // path is drawn in time order. With a 12 s to 95 s window, a reading at 95 s is excluded. No
      // readings in the window means no update.
      List<KeyValuePair<TimeSpan, double>> latitudeReadings =
        outingUpdaterCache.LatitudeChannelReadings
          .GetAllCalibratedValues(latitudeChannel)
          .Where(r => r.Key >= startTime && r.Key < endTime)
          .OrderBy(t => t.Key)
          .ToList();

      if (latitudeReadings.Count <= 0)
      {
        return;
      }

      var points = new List<IGpsPoint>(latitudeReadings.Count);

      // The bounds start at opposite extremes so that the first point sets all four. They are read
      // only once at least two points exist.
      var maxLongitude = double.MinValue;
      var minLongitude = double.MaxValue;

      var minLatitude = double.MaxValue;
      var maxLatitude = double.MinValue;

      foreach (KeyValuePair<TimeSpan, double> reading in latitudeReadings)
      {
        var (time, latitude) = (reading.Key, reading.Value);

        // Exact mode drops a latitude sample that has no longitude at the identical timestamp,
        // rather than pairing it with a neighbouring one.
        var (isLongitudeReadingFound, longitude) = outingUpdaterCache.LongitudeChannelReadings
          .TryGetExactOrNearestCalibratedValue(
            time,
            longitudeChannel,
            TimeStampSearchMode.Exact);

        if (!isLongitudeReadingFound)
        {
          continue;
        }

        // The bounds come from the created point, not the raw readings, so they use the values the
        // factory produces from the channel units.
        IGpsPoint point = m_pointFactory(latitude, latitudeChannel.UnitTag, longitude, longitudeChannel.UnitTag);
        points.Add(point);

        maxLongitude = Math.Max(point.Longitude, maxLongitude);
        minLongitude = Math.Min(point.Longitude, minLongitude);

        maxLatitude = Math.Max(point.Latitude, maxLatitude);
        minLatitude = Math.Min(point.Latitude, minLatitude);
      }

      // One or zero matched points cannot form a path, so the thumbnails stay unchanged. A null
      // path from the generator also skips both images.
      if (points.Count >= 2)
      {
        IReadOnlyList<CartesianPoint> path = m_thumbnailPathGenerator.CreatePath(points, minLatitude, maxLatitude, minLongitude, maxLongitude);
        if (path != null)
        {
          // SVG and PNG are attempted independently: a failed SVG still lets the PNG be written,
          // and neither failure stops the caller.
          if (!TryGenerateThumbnail(path, m_svgThumbnailImageGenerator, outing.Thumbnails.SvgThumbnail, outing))
          {
            m_logger.Value.Log(LogSeverity.Warning, $"Failed to generate an SVG thumbnail for outing '{outing.Id}'.");
          }

          if (!TryGenerateThumbnail(path, m_pngThumbnailImageGenerator, outing.Thumbnails.PngThumbnail, outing))
          {
            m_logger.Value.Log(LogSeverity.Warning, $"Failed to generate a PNG thumbnail for outing '{outing.Id}'.");
          }
        }
      }
    }

    /// <summary>
    /// Resolves the local storage path for the thumbnail's file name under the outing id and lets
    /// the generator write the image there. The file name is recorded as an attachment only after a
    /// successful write, so a failed write adds no attachment entry.
    /// </summary>
    private bool TryGenerateThumbnail(
      IReadOnlyList<CartesianPoint> path,
      IThumbnailImageGenerator thumbnailImageGenerator,
      IThumbnail thumbnail,
      IOuting outing)
    {
      string attachmentName = thumbnail.FileName;
      string attachmentPath = m_documentAttachmentLocator.GetAttachmentLocalStorageName(outing.Id, attachmentName);

      bool generated = thumbnailImageGenerator.TryGenerateAndPersist(path, attachmentPath);
      if (generated)
      {
        outing.Attachments.TryAdd(attachmentName);
      }

      return generated;
    }
  }
}
