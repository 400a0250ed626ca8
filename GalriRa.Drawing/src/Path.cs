/*
 * Wraps an SKPath that it owns, releasing it once on disposal. Simplify can replace the wrapped
 * path with SkiaSharp's simplified version.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public class Path : IPath, ISKPathWrapper
    {
        #region Fields

        /// <summary>
        /// Guards against disposing the SKPath twice when Dispose is called repeatedly.
        /// </summary>
        private bool m_isDisposed;

        #endregion Fields

        #region Constructors

        public Path(SKPath skPath)
        {
            SKPath = skPath ?? throw new ArgumentNullException(nameof(skPath));
        }

        #endregion Constructors

        #region Destructors

        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                SKPath.Dispose();
            }
        }

        #endregion Destructors

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [ExcludeFromCodeCoverage]
        public void Simplify()
        {
            // SkiaSharp's Simplify returns a new path, or null when it cannot simplify; on null
            // the current path is kept.
            SKPath = SKPath.Simplify() ?? SKPath;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// The private setter means only Simplify can swap the path after construction.
        /// </summary>
        public SKPath SKPath { get; private set; }

        #endregion Properties
    }
}
