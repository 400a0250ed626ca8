/*
 * Declares how a projected point path is painted onto a canvas, plus a factory delegate taking
 * four optional colours; a null colour leaves the choice to the implementation.
 */
using System.Collections.Generic;
using System.Drawing;

using GalriRa.Drawing;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    /// <summary>
    /// Factory interface for creating <see cref="IThumbnailDrawer"/> instances.
    /// </summary>
    public delegate IThumbnailDrawer ThumbnailDrawerFactory(
        Color? innerTrackColor = null,
        Color? outerTrackColor = null,
        Color? backgroundColor = null,
        Color? beaconMarkerColor = null);

    public interface IThumbnailDrawer
    {
        void Draw(IReadOnlyList<CartesianPoint> pointPath, ICanvasBase canvas);
    }
}
