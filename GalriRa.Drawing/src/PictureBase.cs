/*
 * Serves as the base for picture wrappers. Subclasses assign the SKPicture and implement
 * Serialize. The base disposes the picture at most once and exposes its cull rectangle as a
 * RectangleF.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using Qualefen.Extensions;
using GalriRa.Drawing.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public abstract class PictureBase : IPicture, ISKPictureWrapper, ISerializable
    {
        #region Fields

        /// <summary>
        /// Set on first real disposal so repeated Dispose calls release the SKPicture only once.
        /// </summary>
        private bool m_isDisposed = false;

        #endregion Fields

        #region Methods

        #region IPicture

        public abstract void Serialize(Stream stream);

        #endregion IPicture

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A call with disposing false does nothing and leaves the flag unset.
            if(!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                SKPicture.Dispose();
            }
        }

        #endregion IDisposable

        #endregion Methods

        #region Properties

        #region IPicture

        [ExcludeFromCodeCoverage]
        public RectangleF? CullRect { get => SKPicture?.CullRect.ToRectangleF(); }

        /// <summary>
        /// The protected setter lets only subclasses assign the picture, for example in their
        /// constructors.
        /// </summary>
        public SKPicture? SKPicture { get; protected set; }

        #endregion IPicture

        #endregion Properties
    }
}
