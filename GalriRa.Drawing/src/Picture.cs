using System.Diagnostics.CodeAnalysis;
using System.IO;
using Qualefen.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Picture from a serialized stream or from a recorder's SKPicture.
    /// </summary>
    public class Picture : PictureBase
    {
        #region Constructors

        public Picture(Stream stream)
        {
            ThrowHelper.ThrowIfNull(stream, nameof(stream));
            // Only the stream itself is checked for null here; a null result of Deserialize is
            // reported as invalid data.
            SKPicture = SKPicture.Deserialize(stream) ?? throw new InvalidDataException("The stream does not contain a valid picture.");
        }

        /// <summary>
        /// Internal constructor so a recorder can wrap the picture it has just finished.
        /// </summary>
        internal Picture(SKPicture skPicture)
        {
            SKPicture = ThrowHelper.ThrowIfNull(skPicture, nameof(skPicture));
        }

        #endregion Constructors

        #region Methods

        [ExcludeFromCodeCoverage]
        public override void Serialize(Stream stream)
        {
            SKPicture.Serialize(stream);
        }

        #endregion Methods
    }
}
