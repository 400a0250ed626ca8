using System.Drawing;

namespace GalriRa.DataAccess.Media.Thumbnails
{
    /// <summary>
    /// Factory interface for creating <see cref="IPngThumbnailImageGenerator"/> instances.
    /// </summary>
    public delegate IPngThumbnailImageGenerator PngThumbnailImageGeneratorFactory(
        int thumbnailWidth = 256,
        int thumbnailHeight = 256,
        Color? innerTrackColor = null,
        Color? outerTrackColor = null,
        Color? backgroundColor = null,
        Color? beaconMarkerColor = null);

    /// <summary>
    /// Defines an extension to <see cref="IThumbnailImageGenerator"/>
    /// which generates PNG thumbnail images.
    /// </summary>
    public interface IPngThumbnailImageGenerator : IThumbnailImageGenerator
    {
    }
}
