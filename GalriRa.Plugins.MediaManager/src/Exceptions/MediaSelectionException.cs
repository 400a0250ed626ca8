/*
 * Exception for failures while selecting media; every public constructor requires a message and
 * may wrap an inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Plugins.MediaManager.Exceptions
{
    public sealed class MediaSelectionException : Exception
    {
        /// <summary>
        /// Kept private so that no instance can be created without a message.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private MediaSelectionException() { }

        public MediaSelectionException(string message)
            : base(message) { }

        public MediaSelectionException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
