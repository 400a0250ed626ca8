/*
 * Builds SkiaSharp drop-shadow filters and passes each through the injected delegate, so callers
 * receive an IImageFilter wrapper. Colours are converted with ToSKColor. Offsets and blur sigmas
 * are passed to SkiaSharp unchanged.
 */
using System;
using System.Drawing;
using Qualefen.Extensions;
using GalriRa.Drawing.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public class ImageFilterFactory : IImageFilterFactory
    {
        #region Fields

        private readonly Func<SKImageFilter, IImageFilter> m_imageFilterFactory;

        #endregion Fields

        #region Constructors

        public ImageFilterFactory(Func<SKImageFilter, IImageFilter> imageFilterFactory)
        {
            m_imageFilterFactory = ThrowHelper.ThrowIfNull(imageFilterFactory, nameof(imageFilterFactory));
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Passing null as input and crop makes the filter act on the source graphic without
        /// cropping; the result draws the shadow plus the source.
        /// </summary>
        public IImageFilter CreateDropShadow(float dX, float dY, float sigmaX, float sigmaY, Color color)
        {
            return m_imageFilterFactory.Invoke(SKImageFilter.CreateDropShadow(dX, dY, sigmaX, sigmaY, color.ToSKColor(), null, null));
        }

        /// <summary>
        /// Same parameters as CreateDropShadow, but SkiaSharp renders only the shadow and omits the
        /// source graphic.
        /// </summary>
        public IImageFilter CreateDropShadowOnly(float dX, float dY, float sigmaX, float sigmaY, Color color)
        {
            return m_imageFilterFactory.Invoke(SKImageFilter.CreateDropShadowOnly(dX, dY, sigmaX, sigmaY, color.ToSKColor(), null, null));
        }

        #endregion Methods
    }
}
