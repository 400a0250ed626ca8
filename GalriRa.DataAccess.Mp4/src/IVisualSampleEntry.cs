/*
 * Describes a visual sample entry: dimensions, resolutions, frame count, compressor name, depth,
 * and optional clean aperture and pixel aspect ratio boxes. The factory delegate requires the
 * index, width, height and compressor name. The rest take the defaults shown, including one frame
 * and null for both optional boxes.
 */
using GalriRa.DataAccess.Mp4.Boxes;

namespace GalriRa.DataAccess.Mp4
{
	public delegate IVisualSampleEntry VisualSampleEntryFactory(
		ushort dataReferenceIndex,
		ushort width,
		ushort height,
		string compressorName,
		uint horizontalResolution = 0x00_48_00_00,
		uint verticalResolution = 0x00_48_00_00,
		ushort frameCount = 1,
		ushort depth = 0x00_18,
		CleanApertureBox cleanAperture = null,
		PixelAspectRatioBox pixelAspectRatio = null);

	public interface IVisualSampleEntry : ISampleEntry
	{
		ushort Width { get; }
		ushort Height { get; }
		uint HorizontalResolution { get; }
		uint VerticalResolution { get; }
		ushort FrameCount { get; }
		string CompressorName { get; }
		ushort Depth { get; }
		CleanApertureBox CleanAperture { get; }
		PixelAspectRatioBox PixelAspectRatio { get; }
	}
}
