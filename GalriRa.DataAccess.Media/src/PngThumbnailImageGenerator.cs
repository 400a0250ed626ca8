/*
 * Renders a canvas-space point path into a fixed-size bitmap and saves it as PNG under a local
 * storage name. The constructor builds one drawer from the factory with the given colours, and
 * every later call reuses it. Each call creates a bitmap, draws through the drawer, resolves the
 * storage path and saves.
 */
using System.Collections.Generic;
using System.Drawing;

using GalriRa.Drawing;
using GalriRa.DataAccess.Storage;

using Qualefen.Extensions;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    public class PngThumbnailImageGenerator : IPngThumbnailImageGenerator
    {
        #region Fields

        private readonly ILocalStorage m_localStorage;

        private readonly BitmapFactory m_bitmapFactory;

        private readonly int m_thumbnailWidth;

        private readonly int m_thumbnailHeight;

        private readonly IThumbnailDrawer m_thumbnailDrawer;

        private const ImageEncodingFormat s_format = ImageEncodingFormat.PNG;

        /// <summary>
        /// Passed to Save together with the PNG format on every call.
        /// </summary>
        private const int s_imageQuality = 80;

        #endregion // Fields

        #region Constructors

        public PngThumbnailImageGenerator(
            ILocalStorage localStorage,
            BitmapFactory bitmapFactory,
            ThumbnailDrawerFactory thumbnailDrawerFactory,
            int thumbnailWidth = 256,
            int thumbnailHeight = 256,
            Color? innerTrackColor = null,
            Color? outerTrackColor = null,
            Color? backgroundColor = null,
            Color? beaconMarkerColor = null)
        {
            if (thumbnailDrawerFactory is null)
                throw new System.ArgumentNullException(nameof(thumbnailDrawerFactory));

            m_localStorage = localStorage ?? throw new System.ArgumentNullException(nameof(localStorage));
            m_bitmapFactory = bitmapFactory ?? throw new System.ArgumentNullException(nameof(bitmapFactory));
            // Width and height are not validated here; they go straight to the bitmap factory on
            // each call.
            m_thumbnailWidth = thumbnailWidth;
            m_thumbnailHeight = thumbnailHeight;
            // The drawer is built once; null colours are forwarded as null so the drawer applies
            // its own defaults.
            m_thumbnailDrawer = thumbnailDrawerFactory.Invoke(
                innerTrackColor,
                outerTrackColor,
                backgroundColor,
                beaconMarkerColor);
        }

        #endregion // Constructors

        #region IPngThumbnailImageGenerator Implementation

        /// <inheritdoc/>
        public bool TryGenerateAndPersist(IReadOnlyList<CartesianPoint> pointPath, string localStorageName)
        {
            if (pointPath is null)
                throw new System.ArgumentNullException(nameof(pointPath));
            localStorageName.ThrowIfNullOrWhiteSpace(nameof(localStorageName));

            var success = false;
            using (var bitmap = m_bitmapFactory.Invoke(m_thumbnailWidth, m_thumbnailHeight))
            {
                // The canvas is disposed as soon as drawing ends, before the storage path is
                // resolved and the bitmap saved.
                using (var canvas = bitmap.CreateCanvas())
                    m_thumbnailDrawer.Draw(pointPath, canvas);
                var localStoragePath = m_localStorage.GetFilePath(localStorageName, true);
                // Unlike the SVG generator, nothing here is caught: exceptions from drawing, path
                // lookup or saving reach the caller, and false comes only from Save itself.
                success = bitmap.Save(localStoragePath, s_format, s_imageQuality);
            }
            return success;
        }

        #endregion // IPngThumbnailImageGenerator Implementation
    }
}
