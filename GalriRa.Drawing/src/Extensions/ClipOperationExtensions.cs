/*
 * Maps ClipOperation to SKClipOperation: Difference stays Difference, and every other value,
 * including undefined ones, becomes Intersect.
 */
using SkiaSharp;

namespace GalriRa.Drawing.Extensions
{
    public static class ClipOperationExtensions
    {
        #region Methods

        internal static SKClipOperation ToSKClipOperation(this ClipOperation clipOperation)
        {
            return clipOperation switch
            {
                ClipOperation.Difference => SKClipOperation.Difference,
                _ => SKClipOperation.Intersect
            };
        }

        #endregion Methods
    }
}
