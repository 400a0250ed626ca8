namespace GalriRa.DataAccess.Documents
{
    using System;
    using Qualefen.Extensions;

    /// <summary>
    /// Provides a reference to an image extracted from an <see cref="IOuting"/> video
    /// at a specified position.
    /// </summary>
    public class VideoImage : IVideoImage, IEquatable<VideoImage>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoImage"/> class.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <param name="position">The position.</param>
        public VideoImage(string attachment, TimeSpan position)
        {
            this.Attachment = attachment.ThrowIfNullOrWhiteSpace(nameof(attachment));
            this.Position = position;
        }

        /// <summary>
        /// Gets the attachment.
        /// </summary>
        /// <value>
        /// The attachment name.
        /// </value>
        public string Attachment { get; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The time position.
        /// </value>
        public TimeSpan Position { get; }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equality covers any IVideoImage, not just VideoImage, comparing the attachment
            // ordinally and the position exactly. A null argument returns false.
            return obj is IVideoImage i &&
                string.Equals(this.Attachment, i.Attachment, StringComparison.Ordinal) &&
                this.Position == i.Position;
        }

        /// <summary>
        /// Determines whether the specified <see cref="IVideoImage"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="IVideoImage"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified image is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(IVideoImage other)
        {
            // This routes through Equals(object) so that every overload applies the same rule.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Determines whether the specified <see cref="VideoImage"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="VideoImage"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified image is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(VideoImage other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals; Attachment is never null because the
            // constructor rejects blank values.
            return this.Attachment.GetHashCode(StringComparison.Ordinal) ^ this.Position.GetHashCode();
        }
    }
}
