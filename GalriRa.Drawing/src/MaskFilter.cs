/*
 * Wraps an SKMaskFilter, refusing null, and releases the wrapped filter at most once when
 * disposed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Qualefen.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public class MaskFilter : ISKMaskFilterWrapper
    {
        #region Fields

        /// <summary>
        /// Set on the first real disposal, so repeated Dispose calls do not dispose the
        /// SKMaskFilter again.
        /// </summary>
        private bool m_disposed = false;

        #endregion Fields

        #region Constructors

        public MaskFilter(SKMaskFilter skMaskFilter)
        {
            SKMaskFilter = ThrowHelper.ThrowIfNull(skMaskFilter, nameof(skMaskFilter));
        }

        #endregion Constructors

        #region Destructors

        protected virtual void Dispose(bool disposing)
        {
            // A call with disposing false does nothing and leaves the flag unset.
            if (disposing && !m_disposed)
            {
                m_disposed = true;
                SKMaskFilter.Dispose();
            }
        }

        #endregion Destructors

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Methods

        #region Properties

        public SKMaskFilter SKMaskFilter { get; }

        #endregion Properties
    }
}
