using System;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// A single video frame image stored as a named attachment at a time position. Equality is
    /// declared through IEquatable, so collections of images can detect duplicates.
    /// </summary>
    public interface IVideoImage : IEquatable<IVideoImage>
    {
        /// <summary>
        /// Gets the attachment name corresponding to the image.
        /// </summary>
        string Attachment { get; }

        /// <summary>
        /// Gets the position in time that the image belongs to.
        /// </summary>
        TimeSpan Position { get; }
    }

    /// <summary>
    /// Builds an image from its attachment name and its time position.
    /// </summary>
    public delegate IVideoImage VideoImageFactory(string attachment, TimeSpan position);
}
