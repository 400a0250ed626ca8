/*
 * Writes an aperiodic channel block header into a caller-supplied buffer as 32 bytes: start ticks,
 * end ticks, data offset, data length and sample count. The field sizes and the running indices
 * below define the same layout the block reader decodes, so a change to one must be matched in the
 * other.
 */
using System;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.DataAccess.Data
{
    public class AperiodicChannelBlockWriter : ChannelBlockWriter<IAperiodicFileChannelBlock>, IAperiodicChannelBlockWriter
    {
        private const int s_startTimeSize = 8;
        private const int s_endTimeSize = 8;
        private const int s_offsetSize = 8;
        private const int s_dataLengthSize = 4;
        private const int s_numberOfSamplesSize = 4;
        /// <summary>
        /// Each index adds up the sizes before it: 0, 8, 16, 24 and 28.
        /// </summary>
        private const int s_startTimeIdx = 0;
        private const int s_endTimeIdx = s_startTimeIdx + s_startTimeSize;
        private const int s_offsetIdx = s_endTimeIdx + s_endTimeSize;
        private const int s_dataLengthIdx = s_offsetIdx + s_offsetSize;
        private const int s_numberOfSamplesIdx = s_dataLengthIdx + s_dataLengthSize;

        public override int BlockLength { get; } = s_startTimeSize + s_endTimeSize + s_offsetSize + s_dataLengthSize + s_numberOfSamplesSize;

        [Obsolete("ChannelWriters should only be created through Autofac")]
        public AperiodicChannelBlockWriter(IBitConverter bitConverter) : base(bitConverter)
        {
        }
        
        /// <summary>
        /// The caller must size dest so that offset + BlockLength fits. No check is made here
        /// beyond what Array.Copy itself does, so an undersized buffer shows up as an exception
        /// from Array.Copy.
        /// </summary>
        public override void Serialize(IAperiodicFileChannelBlock block, byte[] dest, int offset)
        {
            block.ThrowIfNull(nameof(block));

            System.Array.Copy(BitConverter.GetBytes(block.StartTime.Ticks), 0, dest, offset + s_startTimeIdx, s_startTimeSize);
            System.Array.Copy(BitConverter.GetBytes(block.EndTime.Ticks), 0, dest, offset + s_endTimeIdx, s_endTimeSize);
            System.Array.Copy(BitConverter.GetBytes(block.Offset), 0, dest, offset + s_offsetIdx, s_offsetSize);
            System.Array.Copy(BitConverter.GetBytes(block.DataLength), 0, dest, offset + s_dataLengthIdx, s_dataLengthSize);
            System.Array.Copy(BitConverter.GetBytes(block.NumberOfSamples), 0, dest, offset + s_numberOfSamplesIdx, s_numberOfSamplesSize);
        }
    }
}
