/*
 * Creates blur mask filters by mapping BlurStyle through ToSKBlurStyle, letting SkiaSharp build
 * the filter and wrapping it with the injected delegate.
 */
using System;
using Qualefen.Extensions;
using GalriRa.Drawing.Extensions;
using SkiaSharp;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Drawing
{
    public class MaskFilterFactory : IMaskFilterFactory
    {
        #region Fields

        private readonly Func<SKMaskFilter, IMaskFilter> m_maskFilterFactory;

        #endregion Fields

        #region Constructors

        public MaskFilterFactory(Func<SKMaskFilter, IMaskFilter> maskFilterFactory)
        {
            m_maskFilterFactory = ThrowHelper.ThrowIfNull(maskFilterFactory, nameof(maskFilterFactory));
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// An unmapped BlurStyle throws NotSupportedException before SkiaSharp is called; sigma is
        /// passed on unchanged.
        /// </summary>
        public IMaskFilter CreateBlur(BlurStyle blurStyle, float sigma)
        {
            return m_maskFilterFactory.Invoke(SKMaskFilter.CreateBlur(blurStyle.ToSKBlurStyle(), sigma));
        }

        #endregion Methods
    }
}
