using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Defines the mechanism for writing the data of one channel.
    /// </summary>
    public interface IChannelWriter : IDisposable
    {
        /// <summary>
        /// Gets the tag of the channel.
        /// </summary>
        string ChannelTag { get; }

        /// <summary>
        /// Stops writing and returns the written attachments.
        /// </summary>
        Task<IEnumerable<string>> StopAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Stops writing and returns the written attachments.
        /// </summary>
        IEnumerable<string> Stop(CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the attachments written.
        /// </summary>
        IEnumerable<string> Attachments { get; }

        /// <summary>
        /// Gets the number of samples written.
        /// </summary>
        ulong SampleCount { get; }
    }

    /// <summary>
    /// Defines the mechanism for writing channel readings of type <typeparamref name="T"/>.
    /// </summary>
    public interface IChannelWriter<T> : IChannelWriter where T : struct
    {
        /// <summary>
        /// Appends a reading to the channel.
        /// </summary>
        void Append(IChannelReading<T> reading, CancellationToken cancellationToken = default);
    }
}
