using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// Represents the <see cref="ConversionException"/>.
    /// </summary>
    /// <remarks>https://msdn.microsoft.com/en-us/library/system.exception%28v=vs.90%29.aspx</remarks>
    [ExcludeFromCodeCoverage]
    public class ConversionException : Exception
    {
#pragma warning disable S4455 // "Type name" should not be suffixed with "Exception"
        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionException"/> class.
        /// </summary>
        public ConversionException() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionException"/> class.
        /// </summary>
        public ConversionException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionException"/> class.
        /// </summary>
        public ConversionException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversionException"/> class.
        /// </summary>
        protected ConversionException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
#pragma warning restore S4455 // "Type name" should not be suffixed with "Exception"
    }
}
