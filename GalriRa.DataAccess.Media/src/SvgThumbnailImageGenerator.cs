/*
 * Streams a point path as SVG into a local storage file. The constructor builds one drawer from
 * the colour arguments and keeps the stream and canvas factories. Each call resolves the file
 * path, opens a writer stream, wraps it in an SVG canvas of the configured size and draws into it.
 * Failures after the argument checks and path lookup are logged and reported as false rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Autofac.Features.OwnedInstances;

using GalriRa.DataAccess.Storage;
using GalriRa.Drawing;

using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    public class SvgThumbnailImageGenerator : ISvgThumbnailImageGenerator
    {
        #region Fields

        private readonly ILocalStorage m_localStorage;

        private readonly FileWriterStreamFactory m_fileWriterStreamFactory;

        private readonly SvgCanvasFactory m_svgCanvasFactory;

        private readonly ILogger m_logger;

        private readonly int m_thumbnailWidth;

        private readonly int m_thumbnailHeight;

        private readonly IThumbnailDrawer m_thumbnailDrawer;

        #endregion // Fields

        #region Constructors

        public SvgThumbnailImageGenerator(
            ILocalStorage localStorage,
            FileWriterStreamFactory fileWriterStreamFactory,
            SvgCanvasFactory svgCanvasFactory,
            ThumbnailDrawerFactory thumbnailDrawerFactory,
            ILogger logger,
            int thumbnailWidth = 256,
            int thumbnailHeight = 256,
            Color? innerTrackColor = null,
            Color? outerTrackColor = null,
            Color? backgroundColor = null,
            Color? beaconMarkerColor = null)
        {
            if (thumbnailDrawerFactory is null)
                throw new ArgumentNullException(nameof(thumbnailDrawerFactory));

            m_localStorage = localStorage ?? throw new ArgumentNullException(nameof(localStorage));
            m_fileWriterStreamFactory = fileWriterStreamFactory ?? throw new ArgumentNullException(nameof(fileWriterStreamFactory));
            m_svgCanvasFactory = svgCanvasFactory ?? throw new ArgumentNullException(nameof(svgCanvasFactory));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_thumbnailWidth = thumbnailWidth;
            m_thumbnailHeight = thumbnailHeight;
            m_thumbnailDrawer = thumbnailDrawerFactory.Invoke(
                innerTrackColor,
                outerTrackColor,
                backgroundColor,
                beaconMarkerColor);
        }

        #endregion // Constructors

        #region ISvgThumbnailImageGenerator Implementation

        /// <inheritdoc/>
        public bool TryGenerateAndPersist(IReadOnlyList<CartesianPoint> pointPath, string localStorageName)
        {
            if (pointPath is null)
                throw new ArgumentNullException(nameof(pointPath));
            localStorageName.ThrowIfNullOrWhiteSpace(nameof(localStorageName));

            var success = false;
            // Resolved outside the try, so an exception from the storage lookup reaches the caller
            // instead of being logged.
            var localStoragePath = m_localStorage.GetFilePath(localStorageName, true);
            try
            {
                // The nested usings dispose the canvas before the stream, so the canvas is
                // disposed while its stream is still open. Both factories return wrappers whose
                // Value is the object actually used.
                using (var stream = m_fileWriterStreamFactory.Invoke(localStoragePath))
                using (var canvas = m_svgCanvasFactory.Invoke(m_thumbnailWidth, m_thumbnailHeight, (IWriterStream)stream.Value))
                    m_thumbnailDrawer.Draw(pointPath, canvas.Value);
                // Set only after both wrappers are disposed, so an exception raised while
                // disposing also yields false.
                success = true;
            }
            catch (Exception thrown)
            {
                // Any exception, including one thrown by the drawer for an empty path, is logged
                // and swallowed, and the method then returns false.
                m_logger.LogException(thrown);
            }
            return success;
        }

        #endregion // ISvgThumbnailImageGenerator Implementation
    }
}
