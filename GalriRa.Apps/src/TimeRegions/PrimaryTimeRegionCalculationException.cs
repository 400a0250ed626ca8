/*
 * Raised when primary time regions cannot be calculated. Besides the usual message constructors,
 * it can carry a failure reason.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace GalriRa.Apps.TimeRegions
{
    public class PrimaryTimeRegionCalculationException : Exception
    {
        public PrimaryTimeRegionCalculationException(string message) : base(message)
        {
        }

        public PrimaryTimeRegionCalculationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public PrimaryTimeRegionCalculationException() : base()
        {
        }
    
        /// <summary>
        /// Only this constructor sets the failure reason, and it leaves the message at the base
        /// default. Every other constructor leaves the reason at its enum default.
        /// </summary>
        public PrimaryTimeRegionCalculationException(PrimaryTimeRegionCalculationFailure primaryTimeRegionCalculationFailure) : base()
        { 
            PrimaryTimeRegionCalculationFailure = primaryTimeRegionCalculationFailure;
        }

        [ExcludeFromCodeCoverage]
        protected PrimaryTimeRegionCalculationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    
        public PrimaryTimeRegionCalculationFailure PrimaryTimeRegionCalculationFailure { get; }
    }
}
