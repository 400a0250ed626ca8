using System;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Data
{
    /// <inheritdoc />
    public class PeriodicChannelBlockWriter : ChannelBlockWriter<IPeriodicFileChannelBlock>, IPeriodicChannelBlockWriter
    {
        /// <summary>
        /// Denotes the size of the start time segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_startTimeSize = 8;

        /// <summary>
        /// Denotes the size of the offset segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_offsetSize = 8;

        /// <summary>
        /// Denotes the size of the data length segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_dataLengthSize = 4;

        /// <summary>
        /// Denotes the size of the number of samples segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_numberOfSamplesSize = 4;

        /// <summary>
        /// Denotes the size of the sampling interval segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_samplingIntervalSize = 4;

        /// <summary>
        /// Denotes the size of the isContinuous flag segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_isContinuousSize = 1;

        /// <summary>
        /// Denotes the index of the start time segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_startTimeIdx = 0;

        /// <summary>
        /// Denotes the index of the offset segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_offsetIdx = 8;

        /// <summary>
        /// Denotes the index of the data length segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_dataLengthIdx = 16;

        /// <summary>
        /// Denotes the index of the number of samples segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_numberOfSamplesIdx = 20;

        /// <summary>
        /// Denotes the index of the sampling interval segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_samplingIntervalIdx = 24;

        /// <summary>
        /// Denotes the index of the isContinuous flag segment of this <see cref="PeriodicChannelBlockWriter"/> in bytes.
        /// </summary>
        private const int s_isContinuousIdx = 28;

        /// <inheritdoc />
        public override int BlockLength { get; } = 29;

        /// <summary>
        /// Initialises a new instance of the <see cref="PeriodicChannelBlockWriter"/> class.
        /// </summary>
        /// <param name="bitConverter">The <see cref="IBitConverter"/> for converting the serialised value at runtime.</param>
        [Obsolete("ChannelWriters should only be created through Autofac")]
        public PeriodicChannelBlockWriter(IBitConverter bitConverter) : base(bitConverter)
        {
        }

        /// <inheritdoc />
        public override void Serialize(IPeriodicFileChannelBlock block, byte[] dest, int offset)
        {
            block.ThrowIfNull(nameof(block));

            // Each field is copied to its fixed index in the 29-byte layout, which
            // PeriodicChannelBlockReader reads back with the same offsets.
            Array.Copy(BitConverter.GetBytes(block.StartTime.Ticks), 0, dest, offset + s_startTimeIdx, s_startTimeSize);
            Array.Copy(BitConverter.GetBytes(block.Offset), 0, dest, offset + s_offsetIdx, s_offsetSize);
            Array.Copy(BitConverter.GetBytes(block.DataLength), 0, dest, offset + s_dataLengthIdx, s_dataLengthSize);
            Array.Copy(BitConverter.GetBytes(block.NumberOfSamples), 0, dest, offset + s_numberOfSamplesIdx, s_numberOfSamplesSize);
            // The interval is narrowed to a 4-byte int of ticks. At 100 ns per tick, intervals
            // above about 214 seconds do not survive the round trip.
            Array.Copy(BitConverter.GetBytes((int)block.SamplingInterval.Ticks), 0, dest, offset + s_samplingIntervalIdx, s_samplingIntervalSize);
            // The flag takes one byte, which brings the block total to 8 + 8 + 4 + 4 + 4 + 1 = 29
            // bytes.
            Array.Copy(BitConverter.GetBytes(block.IsContinuous), 0, dest, offset + s_isContinuousIdx, s_isContinuousSize);
        }
    }
}
