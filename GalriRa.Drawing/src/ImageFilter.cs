/*
 * Wraps an SKImageFilter, refusing null, and disposes the wrapped filter when the wrapper is
 * disposed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Qualefen.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public class ImageFilter : ISKImageFilterWrapper
    {
        #region Constructors

        public ImageFilter(SKImageFilter skImageFilter)
        {
            SKImageFilter = ThrowHelper.ThrowIfNull(skImageFilter, nameof(skImageFilter));
        }

        #endregion Constructors

        #region Destructors

        /// <summary>
        /// Only the disposing path releases the filter; each call with true forwards to
        /// SKImageFilter.Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SKImageFilter.Dispose();
            }
        }

        #endregion Destructors

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared, so this call has no finalizer to cancel.
            GC.SuppressFinalize(this);
        }

        #endregion Methods

        #region Properties

        public SKImageFilter SKImageFilter { get; }

        #endregion Properties
    }
}
