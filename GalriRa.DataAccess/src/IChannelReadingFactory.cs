using System;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Factory for creating <see cref="IChannelReading{T}"/>s.
    /// </summary>
    public interface IChannelReadingFactory
    {
        /// <summary>
        /// Creates a new <see cref="IChannelReading{T}"/>.
        /// </summary>
        IChannelReading<T> Create<T>(T value, TimeSpan timestamp) where T : struct;
    }
}
