/*
 * Exposes the SKPicture held by a picture wrapper.
 */
using SkiaSharp;

namespace GalriRa.Drawing
{
	internal interface ISKPictureWrapper
	{
		SKPicture SKPicture { get; }
	}
}
