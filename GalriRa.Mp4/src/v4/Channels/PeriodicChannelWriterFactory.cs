using System;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Provides the ability to access a <see cref="PeriodicChannelWriters"/> instance.
    /// </summary>
    /// <param name="channelId">The unique identifier associated with the channel.</param>
    /// <param name="channelName">The name of the channel.</param>
    /// <param name="defaultValue">The value used to prepopulate the buffer where the length of a particular channel is less than
    /// the total buffer size.</param>
    /// <param name="channelTag">The tag of the channel.</param>
    /// <param name="interval">The expected frequency with which channel reading will be occurring.</param>
    /// <param name="outing">An instance of <see cref="IOuting"/>.</param>
    /// <param name="bufferSize">The buffer size to apply when instantiating the <see cref="PeriodicChannelWriters"/> instance.</param>
    /// <param name="maxDroppedSamples">The maximum number of dropped samples allowed before disregarding a channel.</param>
    /// <param name="leadingFillValueCalculator">Calculates the leading fill value for PeriodicChannelWriter.</param>
    public delegate IPeriodicChannelWriter PeriodicChannelWriterFactory(uint channelId, string channelName, int defaultValue, string channelTag, TimeSpan interval, IOuting outing,
        uint bufferSize, int maxDroppedSamples, Func<int, int> leadingFillValueCalculator);
}
