/*
 * Records drawing into a replayable picture. BeginRecording starts SkiaSharp's recorder with a
 * cull rectangle and wraps the recording SKCanvas through the injected factory. The caller draws
 * on that ICanvas, then EndRecording wraps the captured SKPicture in a new Picture. The
 * SKPictureRecorder is created in the constructor and released once on disposal. Calls go Begin,
 * draw, End.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GalriRa.Drawing.Extensions;
using Qualefen.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    [SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP006:Implement IDisposable", Justification = "Not needed")]
    [ExcludeFromCodeCoverage]
    public class PictureRecorder : IPictureRecorder
    {
        #region Fields

        /// <summary>
        /// Invoked with the recording SKCanvas to produce the ICanvas handed to callers.
        /// </summary>
        private readonly CanvasFromSKCanvasFactory m_canvasFactory;
        private readonly SKPictureRecorder m_pictureRecorder;
        private bool m_disposed = false;

        #endregion Fields

        #region Constructors

        public PictureRecorder(CanvasFromSKCanvasFactory canvasFactory)
        {
            m_canvasFactory = ThrowHelper.ThrowIfNull(canvasFactory, nameof(canvasFactory));
            // Owned by this instance and released only through Dispose.
            m_pictureRecorder = new SKPictureRecorder();
        }

        #endregion Constructors

        #region Destructors

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed && disposing)
            {
                m_disposed = true;
                m_pictureRecorder.Dispose();
            }
        }

        #endregion Destructors

        #region Interface Implementations

        #region IPictureRecorder
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public ICanvas BeginRecording(RectangleF cullRect)
        {
            // The cull rect is converted to SKRect; drawing on the returned canvas is captured
            // until EndRecording.
            return m_canvasFactory.Invoke(m_pictureRecorder.BeginRecording(cullRect.ToSKRect()));
        }

        public IPicture EndRecording()
        {
            // Each call yields a new Picture that owns the SKPicture, so the caller must dispose
            // it.
            return new Picture(m_pictureRecorder.EndRecording());
        }

        #endregion IPictureRecorder

        #endregion Interface Implementations
    }
}
