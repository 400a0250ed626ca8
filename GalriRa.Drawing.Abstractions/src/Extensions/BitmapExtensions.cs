using System;
using System.Runtime.InteropServices;
using Qualefen.Extensions;

namespace GalriRa.Drawing.Extensions
{
    /// <summary>
    /// Helpers that flatten a bitmap into RGB arrays. Each method converts to 32 bit first and
    /// reads raw pixel memory, so the pixel address must stay valid until the copy ends.
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// Converts this <see cref="IBitmap"/> to its RGB representation as a three dimensional array. Each value holds the
        /// value between 0-255.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[,,] ConvertToRgbComponents(this IBitmap input)
        {
            static byte[,,] Core(IBitmap input)
            {
                var result = input.ConvertToRgbArray();

                // Reshapes to [row, column, channel]; for a 4 by 2 image the 24 bytes become [2,
                // 4, 3].
                return (byte[,,])result.Reshape<byte>(new[] { input.Height, input.Width, 3 });
            }

            // A null input throws ArgumentNullException before any conversion starts.
            return input is not null
                ? Core(input)
                : throw new ArgumentNullException(nameof(input));
        }

        /// <summary>
        /// Converts this <see cref="IBitmap"/> to its RGB representation as a flat byte array. Each value holds the value between 0-255.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] ConvertToRgbArray(this IBitmap input)
        {
            static byte[] Core(IBitmap input)
            {
                // We need a 32 bit colour format to be able to get the bytes.
                var converted = input.ConvertToRgb32Bit();
                // Always 4 here because the converted bitmap is RGBA8888 or RGB888x, so one pixel
                // is 4 source bytes but only 3 output bytes.
                var bytesPerPixel = converted.ColorEncoding.GetBytesPerPixel();
                var width = input.Width;
                var height = input.Height;
                // The product is not checked for overflow; 3 × width × height must fit in an int
                // for the allocation below.
                var numberOfPixels = width * height;
                var destIndex = 0;
                var sourceIndex = 0;
                var result = new byte[width * height * 3];
                var addressOfPixels = converted.GetPixelsAddress();

                for (var i = 0; i < numberOfPixels; i++)
                {
                    // Copies the first three bytes of each pixel and drops the fourth. Pixels are
                    // read back to back, with no gap at the end of a row.
                    Marshal.Copy(addressOfPixels + sourceIndex, result, destIndex, 3);

                    destIndex += 3;
                    // Source moves 4 bytes per pixel and destination 3, so pixel 2 is read at byte
                    // 8 and written at index 6.
                    sourceIndex += bytesPerPixel;
                }

                return result;
            }

            return input is not null
                ? Core(input)
                : throw new ArgumentNullException(nameof(input));
        }

        /// <summary>
        /// Converts this <see cref="IBitmap"/>to its RGB representation as a flat array with each RGB value
        /// normalized between 0.0..1.0.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="transpose">
        /// If true, transposes the image, by swapping columns and rows. For example a image with a width of 100 and
        /// height of 50, will have its width become 50 and its height willl become 100.
        /// </param>
        /// <returns></returns>
        public static float[] ConvertToNormalizedRgbArray(
            this IBitmap input,
            bool transpose = false)
        {
            // Output is interleaved RGB floats. The source is read in row order; only the write
            // position changes when transposing.
            static float[] Core(IBitmap input, bool transpose)
            {
                // We need a 32 bit colour format to be able to get the bytes.
                var converted = input.ConvertToRgb32Bit();
                // Sizes the scratch buffer, which holds one whole pixel even though only 3 bytes
                // are copied into it.
                var bytesPerPixel = converted.ColorEncoding.GetBytesPerPixel();
                var width = input.Width;
                var height = input.Height;
                var result = new float[width * height * 3];
                var addressOfPixels = converted.GetPixelsAddress();
                var buffer = new byte[bytesPerPixel];
                var srcIndex = 0;

                for (var row = 0; row < height; row++)
                {
                    for (var col = 0; col < width; col++)
                    {
                        // If transposing swap the column index to be the row index and vice versa.
                        var pixelIndex = transpose
                            ? (col * height) + row
                            : srcIndex;

                        // The source offset always uses srcIndex, never pixelIndex, so reading
                        // order stays sequential whatever transpose is set to.
                        Marshal.Copy(addressOfPixels + (srcIndex * bytesPerPixel), buffer, 0, 3);

                        // Only ever 3 bytes required from the 4 byte pixel
                        var destIndex = pixelIndex * 3;

                        // Normalize RGB values from 0-255 to 0-1.
                        result[destIndex] = buffer[0] / 255.0f;
                        result[destIndex + 1] = buffer[1] / 255.0f;
                        result[destIndex + 2] = buffer[2] / 255.0f;

                        // Advances once per pixel, so it equals row × width + col at each step.
                        srcIndex++;
                    }
                }

                return result;
            }

            return input is not null
                ? Core(input, transpose)
                : throw new ArgumentNullException(nameof(input));
        }

        /// <summary>
        /// Converts this <see cref="IBitmap"/>to its RGB representation as a flat array with each RGB value
        /// normalized between 0.0..1.0. The image channels are planar, where the first subarray is for
        /// the red channel, second subarray is for the green channel and the last for the blue channel.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="transpose">
        /// If true, transposes the image, by swapping columns and rows. For example a image with a width of 100 and
        /// height of 50, will have its width become 50 and its height will become 100.
        /// </param>
        /// <returns></returns>
        public static float[] ConvertToNormalizedPlanarRgbArray(
            this IBitmap input,
            bool transpose = false)
        {
            // Output is planar: all red values, then all green, then all blue, each block
            // numberOfPixels long.
            static float[] Core(IBitmap input, bool transpose)
            {
                // We need a 32 bit colour format to be able to get the bytes.
                var converted = input.ConvertToRgb32Bit();
                var bytesPerPixel = converted.ColorEncoding.GetBytesPerPixel();
                var width = input.Width;
                var height = input.Height;
                var numberOfPixels = width * height;
                var result = new float[numberOfPixels * 3];
                var addressOfPixels = converted.GetPixelsAddress();
                var buffer = new byte[bytesPerPixel];
                var redStartIndex = 0;
                // For a 4 by 2 image the planes start at 0, 8 and 16 in a 24 element array.
                var greenStartIndex = numberOfPixels;
                var blueStartIndex = 2 * numberOfPixels;
                var srcIndex = 0;

                for (var row = 0; row < height; row++)
                {
                    for (var col = 0; col < width; col++)
                    {
                        // If transposing swap the column index to be the row index and vice versa.
                        var destIndex = transpose
                            ? (col * height) + row
                            : srcIndex;

                        // Reads by srcIndex in source order; only the destination moves with
                        // transpose.
                        Marshal.Copy(addressOfPixels + (srcIndex * bytesPerPixel), buffer, 0, 3);

                        // Normalize RGB values from 0-255 to 0-1.
                        result[redStartIndex + destIndex] = buffer[0] / 255.0f;
                        result[greenStartIndex + destIndex] = buffer[1] / 255.0f;
                        result[blueStartIndex + destIndex] = buffer[2] / 255.0f;

                        srcIndex++;
                    }
                }

                return result;
            }

            return input is not null
                ? Core(input, transpose)
                : throw new ArgumentNullException(nameof(input));
        }

        /// <summary>
        /// Returns the input itself when it is already 32 bit RGB. Otherwise it returns a new clone
        /// that the caller does not dispose in the shown methods.
        /// </summary>
        public static IBitmap ConvertToRgb32Bit(this IBitmap input)
        {
            static IBitmap Core(IBitmap input)
            {
                // Cheap way to see if we already have a 32 bit RGB bitmap.
                return input.ColorEncoding is ColorEncoding.RGBA8888 or ColorEncoding.RGB888x
                    ? input
                    : input.Clone(ColorEncoding.RGB888x);
            }

            return input is not null
                ? Core(input)
                : throw new ArgumentNullException(nameof(input));
        }
    }
}
