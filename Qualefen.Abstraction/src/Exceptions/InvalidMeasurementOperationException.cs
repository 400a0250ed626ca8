/*
 * Exception for invalid measurement operations; because it derives from InvalidOperationException,
 * handlers catching that type also catch it.
 */
using System;

namespace Qualefen.Exceptions
{
    public class InvalidMeasurementOperationException : InvalidOperationException
    {
        public InvalidMeasurementOperationException()
        {
        }

        public InvalidMeasurementOperationException(string message)
            : base(message)
        {
        }

        public InvalidMeasurementOperationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
