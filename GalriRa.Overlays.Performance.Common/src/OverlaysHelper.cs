using System;
using GalriRa.Overlays.Layout;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Common
{
    /// <summary>
    /// Extensions to help with arranging overlay layouts.
    /// </summary>
    public static class OverlaysHelper
    {
        /// <summary>
        /// Creates a new <see cref="RectangleF"/> aligned horizontally.
        /// </summary>
        /// <param name="Y">The normalised Y coordinate of the rectangle's top left corner.</param>
        /// <param name="width">The normalised width of the rectangle.</param>
        /// <param name="height">The normalised height of the rectangle.</param>
        /// <returns>A rectangle that is aligned horizontally.</returns>
        public static System.Drawing.RectangleF HorizontallyCenteredRectangleF(float Y, float width, float height)
            => new((1f - width) / 2, Y, width, height);

        /// <summary>
        /// Populates a new <see cref="IOverlayLayoutContainer" />.
        /// </summary>
        /// <param name="overlayLayoutContainerFactory">The factory that creates <see cref="IOverlayLayoutContainer" />s.</param>
        /// <param name="overlays">The overlays to populate the overlay layout container with.</param>
        /// <returns>An <see cref="IOverlayLayoutContainer" /> that has the given overlays.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="overlayLayoutContainerFactory"/> is null.</exception>
        public static IOverlayLayoutContainer PopulateNewOverlayLayoutContainer(Func<IOverlayLayoutContainer> overlayLayoutContainerFactory, params IRenderedOverlay[]? overlays)
        {
            // The null check runs before the factory is invoked, so a missing factory fails here
            // rather than with a null reference on the call below.
            _ = overlayLayoutContainerFactory.ThrowIfNull();
            var container = overlayLayoutContainerFactory();
            // A null overlays array adds nothing and still returns an empty container; overlays
            // are added in array order.
            if (overlays is not null) Array.ForEach(overlays, container.Add);
            return container;
        }
    }
}
