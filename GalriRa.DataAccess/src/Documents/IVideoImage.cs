namespace GalriRa.DataAccess.Documents
{
    using System;

    /// <summary>
    /// Provides a reference to an image extracted from an <see cref="IOuting"/> video
    /// at a specified position.
    /// </summary>
    public interface IVideoImage : IEquatable<IVideoImage>
    {
        /// <summary>
        /// Gets the attachment.
        /// </summary>
        /// <value>
        /// The attachment name.
        /// </value>
        string Attachment { get; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The time position.
        /// </value>
        TimeSpan Position { get; }
    }
}
