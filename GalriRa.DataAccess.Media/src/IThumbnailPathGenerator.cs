using System.Collections.Generic;

using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    /// <summary>
    /// Factory interface for creating <see cref="IThumbnailPathGenerator"/> instances.
    /// </summary>
    public delegate IThumbnailPathGenerator ThumbnailPathGeneratorFactory(
        int thumbnailWidth = 256,
        int thumbnailHeight = 256);

    /// <summary>
    /// Converts GPS tracks into canvas-space points ready for an image generator. The width and
    /// height given when the instance is created fix the target size.
    /// </summary>
    public interface IThumbnailPathGenerator
    {
        /// <summary>
        /// Generate a collection of <see cref="CartesianPoint"/> resources
        /// suitable for drawing onto small thumbnail images by transforming
        /// <paramref name="mapPoints"/> to 2D Cartesian coordinates and
        /// compacting those coordinates to fit within the canvas bounds
        /// required for the thumbnail image.
        /// </summary>
        /// <param name="mapPoints">
        /// The collection of <see cref="IGpsPoint"/> map points to project onto a 2D Cartesian
        /// canvas.
        /// </param>
        /// <param name="minPoint">
        /// The minimal point of the map points bounds (with respect to latitude and longitude only).
        /// </param>
        /// <param name="maxPoint">
        /// The maximal point of the map points bounds (with respect to latitude and longitude only).
        /// </param>
        /// <returns>
        /// A collection of <see cref="CartesianPoint"/> values suitable for drawing onto
        /// small thumbnail images.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="mapPoints"/> is null
        /// -or- <paramref name="minPoint"/> is null
        /// -or- <paramref name="maxPoint"/> is null.
        /// </exception>
        IReadOnlyList<CartesianPoint> CreatePath(IReadOnlyList<IGpsPoint> mapPoints, IGpsPoint minPoint, IGpsPoint maxPoint);

        /// <summary>
        /// Generate a collection of <see cref="CartesianPoint"/> resources
        /// suitable for drawing onto small thumbnail images by transforming
        /// <paramref name="mapPoints"/> to 2D Cartesian coordinates and
        /// compacting those coordinates to fit within the canvas bounds
        /// required for the thumbnail image.
        /// </summary>
        /// <param name="mapPoints">
        /// The collection of <see cref="IGpsPoint"/> map points to project onto a 2D Cartesian
        /// canvas.
        /// </param>
        /// <param name="minLat">
        /// The minimal latitude point of the map points bounds.
        /// </param>
        /// <param name="maxLat">
        /// The maximal latitude point of the map points bounds.
        /// </param>
        /// <param name="minLon">
        /// The minimal longitude point of the map points bounds.
        /// </param>
        /// <param name="maxLon">
        /// The maximal longitude point of the map points bounds.
        /// </param>
        /// <returns>
        /// A collection of <see cref="CartesianPoint"/> values suitable for drawing onto
        /// small thumbnail images.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="mapPoints"/> is null.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Either <paramref name="minLat"/> is greater than <paramref name="maxLat"/>
        /// -or- <paramref name="minLon"/> is greater than <paramref name="maxLon"/>.
        /// </exception>
        IReadOnlyList<CartesianPoint> CreatePath(IReadOnlyList<IGpsPoint> mapPoints, double minLat, double maxLat, double minLon, double maxLon);
    }
}
