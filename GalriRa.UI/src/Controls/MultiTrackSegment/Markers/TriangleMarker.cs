using System.Diagnostics.CodeAnalysis;

using GalriRa.Drawing;

using Qualefen.Extensions;

using ICanvas = GalriRa.Drawing.ICanvas;
using Path = GalriRa.Drawing.Path;
using PathBuilder = GalriRa.Drawing.PathBuilder;

namespace GalriRa.UI.Controls.MultiTrackSegment.Markers
{
    /// <summary>
    /// Draws an upward triangle whose path is cached and rebuilt only after a size change; the path
    /// is owned by this marker and released in Dispose.
    /// </summary>
    public class TriangleMarker : ConfigurableMarker, IDisposable
    {
        #region Fields
        /// <summary>
        /// The path required to create the arrow.
        /// </summary>
        Path m_path;

        /// <summary>
        /// Indicates whether this instance has already been disposed.
        /// </summary>
        bool m_isDisposed;
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Called by both managed and unmanaged code to release or reset unmanaged resources.  This version of the
        /// method is public and non-virtual.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called by both managed and unmanaged code to release or reset unmanaged resources.  This version of the
        /// method is virtual and can be overridden.
        /// </summary>
        /// <param name="disposing">Indicate whether managed and unmanaged resources should be released.  If the value
        /// is set to <c>true</c>, both types of resource are released.  If the value is set to <c>false</c>, only
        /// unmanaged resources are released.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first managed dispose releases the path; any later call does nothing.
            if (disposing & !m_isDisposed)
            {
                m_isDisposed = true;

                m_path?.Dispose();
            }
        }
        #endregion

        #region IMarker Members
        /// <inheritdoc />
        public override void DrawMarker(ICanvas canvas, CartesianPoint markerPosition)
        {
            canvas.ThrowIfNull(nameof(canvas));

            // The path is built lazily on the first draw after creation or after a size change.
            m_path ??= CreatePath();

            // The path is built around (0,0), so the canvas is translated to the marker position,
            // and Save and Restore stop that translation from leaking into later drawing.
            canvas.Save();
            canvas.Translate(markerPosition.X, markerPosition.Y);
            canvas.DrawPath(m_path, MarkerFillStyle);
            canvas.DrawPath(m_path, MarkerBorderStyle);
            canvas.Restore();
        }

        /// <inheritdoc />
        public override void OnMarkerSizeChanged(double newSize)
        {
            // The cached path was built for the old size; it is released here and rebuilt on the
            // next draw.
            m_path?.Dispose();
            m_path = null;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates the arrow path.
        /// </summary>
        /// <returns>A new instance of <see cref="Path" />.</returns>
        Path CreatePath()
        {
            // Both the width and the height equal MarkerSize; for example, size 20 gives the
            // vertices (0,-10), (10,10) and (-10,10), with the apex pointing up.
            float halfHeight = (float)MarkerSize / 2;

            using PathBuilder builder = new();
            return builder
                   .MoveTo(0, -halfHeight)
                   .LineTo(0 + halfHeight, halfHeight)
                   .LineTo(0 - halfHeight, halfHeight)
                   .Close()
                   .Build();
        }
        #endregion
    }
}
