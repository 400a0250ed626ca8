using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Data;

namespace GalriRa.DataAccess
{
    /// <summary>
    /// Defines the mechanism for reading the data of one channel within an outing.
    /// </summary>
    public interface IChannelReader : IDisposable
    {
        /// <summary>
        /// Gets the identifier of the outing.
        /// </summary>
        Guid OutingId { get; }

        /// <summary>
        /// Gets the tag of the channel.
        /// </summary>
        string ChannelTag { get; }

        /// <summary>
        /// Gets a flag indicating whether the outing has data.
        /// </summary>
        bool HasData { get; }

        /// <summary>
        /// Reads the periodic samples of <paramref name="channelBlocks"/>.
        /// </summary>
        Task<IEnumerable<T>> ReadPeriodicSamplesAsync<T>(IEnumerable<IPeriodicFileChannelBlock> channelBlocks, CancellationToken cancellationToken) where T : struct;

        /// <summary>
        /// Reads a single periodic sample of <paramref name="channelBlock"/>.
        /// </summary>
        Task<T?> ReadSinglePeriodicSampleAsync<T>(IPeriodicFileChannelBlock channelBlock, int sampleIndex, CancellationToken cancellationToken) where T : struct;

        /// <summary>
        /// Reads the aperiodic samples of <paramref name="channelBlocks"/>.
        /// </summary>
        Task<IEnumerable<IAperiodicSample<T>>> ReadAperiodicSamplesAsync<T>(IEnumerable<IAperiodicFileChannelBlock> channelBlocks, CancellationToken cancellationToken) where T : struct;

        /// <summary>
        /// Reads a single aperiodic sample of <paramref name="channelBlock"/>.
        /// </summary>
        Task<IAperiodicSample<T>> ReadSingleAperiodicSampleAsync<T>(IAperiodicFileChannelBlock channelBlock, int sampleIndex, CancellationToken cancellationToken) where T : struct;

        /// <summary>
        /// Reads the aperiodic blocks of the channel.
        /// </summary>
        Task<IEnumerable<IAperiodicFileChannelBlock>> ReadAperiodicBlocksAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Reads the periodic blocks of the channel.
        /// </summary>
        Task<IEnumerable<IPeriodicFileChannelBlock>> ReadPeriodicBlocksAsync(CancellationToken cancellationToken);
    }
}
