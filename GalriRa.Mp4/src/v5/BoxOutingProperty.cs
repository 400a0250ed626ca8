using System;
using GalriRa.Mp4.v5.Boxes;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Outing property retrieved from <see cref="OutingPropertiesBox"/>.
    /// </summary>
    /// <typeparam name="T">Value type.</typeparam>
    public class BoxOutingProperty<T> : IBoxOutingProperty<T>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="BoxOutingProperty{T}"/> class
        /// for the provided <paramref name="value"/>, <paramref name="tag"/> and
        /// <paramref name="propertyType"/>.
        /// </summary>
        /// <param name="value">Stored value for this outing property.</param>
        /// <param name="tag">Unique tag.</param>
        /// <param name="propertyType">Property type.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="tag"/> is null or empty.
        /// </exception>
        public BoxOutingProperty(T value, string? tag, MP4PropertyType propertyType)
        {
            // The value is not checked, so a null or default value is kept as given.
            Value = value;
            // Whitespace-only tags are rejected too, not only null or empty ones.
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            // This keeps the same value as an object for non-generic consumers; a value type is
            // boxed once here.
            BoxedValue = value;
            PropertyType = propertyType;
        }

        /// <summary>
        /// Value stored by this outing property.
        /// </summary>
        public T Value { get; }

        /// <summary>
        /// Unique tag.
        /// </summary>
        public string Tag { get; }

        /// <summary>
        /// Value stored by this outing property.
        /// </summary>
        public object BoxedValue { get; }

        /// <summary>
        /// Property type for this outing property.
        /// </summary>
        public MP4PropertyType PropertyType { get; }
    }
}
