using System;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Provides the ability to write channel readings to the underlying <see cref="IChannel"/> instance.
    /// </summary>
    public interface IChannelWriter : IChannelWriter<int> {
        /// <summary>
        /// The identifier of the channel that owns readings.
        /// </summary>
        uint ChannelId { get; }

        /// <summary>
        /// The name of the channel.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The last channel value that was written. Only used for relative channel readings.
        /// </summary>
        int LastValue { get; }

        /// <summary>
        /// The timestamp of the next expected channel reading.
        /// </summary>
        TimeSpan NextExpectedTimestamp { get; }

        /// <summary>
        /// Used in error cases where the state of the <see cref="IChannelWriter"/> instance must be altered.
        /// </summary>
        /// <param name="nextExpectedTimestamp">The next timestamp to be used in leading and trailing values.</param>
        /// <param name="lastValue">The last value to be used in leading and trailing values.</param>
        void ModifyState(TimeSpan nextExpectedTimestamp, int lastValue);

        /// <summary>
        /// Used in error cases where the state of the <see cref="IChannelWriter"/> instance must be altered.
        /// </summary>
        /// <param name="nextExpectedTimestamp">The next timestamp to be used in leading and trailing values.</param>
        void ModifyState(TimeSpan nextExpectedTimestamp);
    }
}
