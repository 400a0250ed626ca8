using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Missing outing property exception.
    /// </summary>
    public class MissingOutingPropertyException : Exception
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="MissingOutingPropertyException"/> class.
        /// </summary>
        public MissingOutingPropertyException()
        {}

        /// <summary>
        /// Constructs a new instance of the <see cref="MissingOutingPropertyException"/> class
        /// for the provided <paramref name="outingPropertyTag"/>.
        /// </summary>
        /// <param name="outingPropertyTag">Outing property key.</param>
        internal MissingOutingPropertyException(string outingPropertyTag)
            : base($"Missing outing property tag '{outingPropertyTag}'.") =>
            MissingOutingPropertyTag = outingPropertyTag;

        /// <summary>
        /// Gets a value indicating missing outing property tag.
        /// </summary>
        /// <value>
        /// String representing missing outing property tag.
        /// </value>
        public string MissingOutingPropertyTag { get; }

        /// <summary>
        /// Constructs a new instance of the <see cref="MissingOutingPropertyException"/> class
        /// with serialized data.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        [ExcludeFromCodeCoverage]
        protected MissingOutingPropertyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
