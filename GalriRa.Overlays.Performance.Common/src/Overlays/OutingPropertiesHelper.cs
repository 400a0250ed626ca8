using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using Qualefen.Attributes;

namespace GalriRa.Overlays.Performance.Common.Overlays
{
    /// <summary>
    /// Defines useful methods that work on the <see cref="Outing" /> provided
    /// by using <see cref="IOverlayPlaybackContext" />.
    /// </summary>
    public static class OutingPropertiesHelper
    {
        /// <summary>
        /// Attempts to retrieve a specified <see cref="IOutingProperty" /> with a specified type from the specified <see cref="IOverlayPlaybackContext" />'s <see cref="IOuting" />.
        /// </summary>
        /// <typeparam name="T">The type of the value in the <see cref="IOutingProperty" />.</typeparam>
        /// <param name="context">The context from which to retrieve the <see cref="IOutingProperty" />.</param>
        /// <param name="outingPropertyTag">The 'key' of the <see cref="IOutingProperty" /> to be retrieved.</param>
        /// <param name="result">The retrieved <see cref="IOutingProperty" />.</param>
        /// <returns><see langword="true" /> is the retrieval succeeded, <see langword="false" /> otherwise.</returns>
        public static bool TryGetOutingProperty<T>(
            [ValidatedNotNull] this IOverlayPlaybackContext context,
            string outingPropertyTag,
            out IOutingProperty<T>? result
        )
        {
            // Result is cleared first so callers get null whenever false is returned.
            result = null;
            // A property that exists but holds another value type is treated as not found.
            if (TryGetOutingProperty(context, outingPropertyTag, out var op) && (op is IOutingProperty<T> correctTypedPropertyT))
            {
                result = correctTypedPropertyT;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Attempts to retrieve a specified <see cref="IOutingProperty" /> with a specified type from the specified <see cref="IOverlayPlaybackContext" />'s <see cref="IOuting" />.
        /// </summary>
        /// <param name="context">The context from which to retrieve the <see cref="IOutingProperty" />.</param>
        /// <param name="outingPropertyTag">The 'key' of the <see cref="IOutingProperty" /> to be retrieved.</param>
        /// <param name="result">The retrieved <see cref="IOutingProperty" />.</param>
        /// <returns><see langword="true" /> is the retrieval succeeded, <see langword="false" /> otherwise.</returns>
        public static bool TryGetOutingProperty(
            [ValidatedNotNull] this IOverlayPlaybackContext? context,
            string outingPropertyTag,
            out IOutingProperty? result
        )
        {
            result = null;
            // A null context, outing, property set or property all give false instead of throwing.
            if (context?.Outing?.OutingProperties is IOutingProperties outingProperties && outingProperties.TryGet(outingPropertyTag) is (true, var property) && property is not null)
            {
                result = property;

                return true;
            }

            return false;
        }
    }
}
