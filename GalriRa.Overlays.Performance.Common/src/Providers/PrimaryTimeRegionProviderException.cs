using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Overlays.Performance.Common.Providers
{
    /// <summary>
    /// Exception that can be thrown when accessing the primary time region.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PrimaryTimeRegionProviderException : Exception
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="PrimaryTimeRegionProviderException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public PrimaryTimeRegionProviderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PrimaryTimeRegionProviderException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">An exception that occured before throwing this one.</param>
        public PrimaryTimeRegionProviderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PrimaryTimeRegionProviderException"/> class.
        /// </summary>
        public PrimaryTimeRegionProviderException()
        {
        }
    }
}
