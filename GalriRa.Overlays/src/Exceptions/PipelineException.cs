/*
 * Plain Exception subclass whose three constructors pass message and inner exception straight to
 * the base Exception.
 */
using System;

namespace GalriRa.Overlays.Exceptions
{
    public class PipelineException : Exception
    {
        public PipelineException() { }
        public PipelineException(string message) : base(message) { }
        public PipelineException(string message, Exception innerException) : base(message, innerException) { }
    }
}
