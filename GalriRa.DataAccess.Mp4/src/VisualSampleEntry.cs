/*
 * Immutable visual sample entry: the constructor checks the compressor name and stores the
 * dimensions, resolutions, frame count, depth and the optional clean aperture and pixel aspect
 * ratio boxes.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Extensions;
using System;

namespace GalriRa.DataAccess.Mp4
{
    public class VisualSampleEntry : SampleEntry, IVisualSampleEntry
    {
        /// <summary>
        /// The resolutions, a frame count of 1 and a depth of 0x18 (24) are used when the caller
        /// gives none; the two optional boxes stay null unless supplied.
        /// </summary>
        public VisualSampleEntry(ushort dataReferenceIndex, ushort width, ushort height, string compressorName, uint horizontalResolution = 0x480000, uint verticalResolution = 0x480000, ushort frameCount = 1, ushort depth = 0x18, CleanApertureBox? cleanAperture = null, PixelAspectRatioBox? pixelAspectRatio = null) : base(dataReferenceIndex)
        {
            compressorName.ThrowIfNullOrWhiteSpace(nameof(compressorName));

            // The limit counts characters and runs after the null or whitespace check, so a
            // 33-character name throws ArgumentOutOfRangeException while a 32-character name is
            // accepted.
            if (compressorName.Length > 32)
            {
                throw new ArgumentOutOfRangeException(nameof(compressorName), "Compressor name cannot be longer than 32 characters.");
            }

            Width = width;
            Height = height;
            CompressorName = compressorName;
            HorizontalResolution = horizontalResolution;
            VerticalResolution = verticalResolution;
            FrameCount = frameCount;
            Depth = depth;
            CleanAperture = cleanAperture;
            PixelAspectRatio = pixelAspectRatio;
        }

        public ushort Width { get; }

        public ushort Height { get; }

        public uint HorizontalResolution { get; }

        public uint VerticalResolution { get; }

        public ushort FrameCount { get; }

        public string CompressorName { get; }

        public ushort Depth { get; }

        public CleanApertureBox? CleanAperture { get; }

        public PixelAspectRatioBox? PixelAspectRatio { get; }
    }
}
