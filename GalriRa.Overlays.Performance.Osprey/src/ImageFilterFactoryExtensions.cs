/*
 * Forwards the offsets, blur sigmas and color unchanged to CreateDropShadow, and runs ThrowIfNull
 * on both the factory and the filter it returns before handing that filter back.
 */
using GalriRa.Drawing;
using Qualefen.Extensions;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace GalriRa.Overlays.Performance.Osprey
{
    public static class ImageFilterFactoryExtensions
    {
        public static IImageFilter CreateDropShadowOrThrow(this IImageFilterFactory imageFilterFactory, float dX, float dY, float sigmaX, float sigmaY, Color color)
        {
            imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory));

            var shadowFilter = imageFilterFactory.CreateDropShadow(dX, dY, sigmaX, sigmaY, color);
            // This check runs on the factory's result, not on the inputs, so a factory that yields
            // no filter is caught here rather than later where the filter is used.
            shadowFilter.ThrowIfNull(nameof(shadowFilter));

            return shadowFilter;
        }
    }
}
