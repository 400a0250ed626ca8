using System;
using System.Collections.Generic;

using GalriRa.Drawing;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    /// <summary>
    /// Common contract for generators that render a canvas-space point path to a stored image file.
    /// </summary>
    public interface IThumbnailImageGenerator
    {
        /// <summary>
        /// Attempt to generate a thumbnail image from the specified <paramref name="pointPath"/>
        /// and persist it in local storage.
        /// </summary>
        /// <param name="pointPath">
        /// The collection of <see cref="CartesianPoint"/> values to draw
        /// onto the generated image.
        /// </param>
        /// <param name="localStorageName">
        /// The name to use for the stored file when persisted into local storage.
        /// </param>
        /// <returns>
        /// True if the image was successfully written to the local storage;
        /// otherwise false.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Either <paramref name="pointPath"/> is null
        /// -or- <paramref name="localStorageName"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="localStorageName"/> is an empty string ("")
        /// or contains only white space.
        /// </exception>
        bool TryGenerateAndPersist(IReadOnlyList<CartesianPoint> pointPath, string localStorageName);
    }
}
