using System;

namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// Represents an exception that occurred while reading data block(s)
/// </summary>
public sealed class DataBlockReadException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DataBlockReadException"/> class.
    /// </summary>
    public DataBlockReadException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataBlockReadException"/> class with a message that describes the error.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    public DataBlockReadException(string message) : base(message) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataBlockReadException"/> class with a message that describes the error
    /// and the exception that is the cause of this exception.
    /// </summary>
    /// <param name="message">The message that describes the error.</param>
    /// <param name="innerException">The exception that is the cause of this exception.</param>
    public DataBlockReadException(string message, Exception innerException) : base(message, innerException) { }
}
