/*
 * Raised when MP4 contents cannot be interpreted, such as sample tables that disagree in
 * ChunkCalculator; it adds no members beyond the usual Exception constructors.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace GalriRa.DataAccess.Mp4
{
    public class Mp4ReadException : Exception
    {
        public Mp4ReadException()
        {
        }

        public Mp4ReadException(string message) : base(message)
        {
        }

        public Mp4ReadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        [ExcludeFromCodeCoverage]
        protected Mp4ReadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
