/*
 * Delegate creating a map marker from an image, position and rotation.
 */
using GalriRa.Geo.Geodetics;

namespace GalriRa.UI.Maps
{
    public delegate IMarker MarkerFactory(
        IMarkerImage image,
        IGpsPoint2D position,
        double rotation);
}
