/*
 * Persists channel samples from data blocks by routing each sample to a typed writer taken from a
 * repository bound to the outing. The sample's raw numeric type selects a generic method from a
 * static table. That method checks that the reading has the same type and appends it to the writer
 * cached for the sample's channel definition. CompleteAsync stops every writer the repository
 * holds and adds the attachment names they return to the outing, so it comes after the last
 * Accept.
 */
using System;
using Qualefen;
using Qualefen.Extensions;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;
using GalriRa.Persistence;
using System.Collections.Generic;
using GalriRa.Mp4.v5.Data.Writers;

namespace GalriRa.Mp4.v5.Data
{
	/// <summary>
	/// Default <see cref="IOutingChannelSink"/>, which takes sequentially channelized data and persists as appropriate.
	/// </summary>
	public class OutingChannelSink : IOutingChannelSink
	{
		private readonly IOuting m_outing;
		private readonly IGalriRaChannelWriterRepository m_channelWriterRepository;

		public OutingChannelSink(
			IOuting outing,
			GalriRaChannelWriterRepositoryFactory galriRaChannelWriterRepositoryFactory
		)
		{
			m_outing = outing.ThrowIfNull(nameof(outing));
			// The repository is created once per sink and bound to this outing, so all blocks
			// share the same writers.
			m_channelWriterRepository = galriRaChannelWriterRepositoryFactory
				.ThrowIfNull(nameof(galriRaChannelWriterRepositoryFactory))
				.Invoke(outing);
		}

		public DataBlockType DataBlockType => DataBlockType.Channel;

		public void Accept(ChannelsDataBlock dataBlock, CancellationToken cancellationToken = default)
		{
			dataBlock.ThrowIfNull(nameof(dataBlock));

			foreach (var sample in dataBlock.ChannelDataSamples)
			{
				cancellationToken.ThrowIfCancellationRequested();

				var dataType = sample.ChannelDefinition.RawDataType;
				// A raw type missing from the table makes the indexer throw KeyNotFoundException.
				// Cancellation is checked per sample, so samples already appended stay written
				// when it fires.
				s_typedSinkMethods[dataType].Invoke(sample, m_channelWriterRepository, cancellationToken);
			}
		}

		public async Task CompleteAsync(CancellationToken cancellationToken = default)
		{
			foreach (var attachment in await m_channelWriterRepository
				.StopWritersAsync(cancellationToken).ConfigureAwait(false))
			{
				m_outing.Attachments.TryAdd(attachment);
			}
		}

		/// <summary>
		/// Lets each closed generic SinkSample be stored in one non-generic dictionary.
		/// </summary>
		private delegate void SinkSampleMethod(ChannelDataPoint sample, IGalriRaChannelWriterRepository channelWriterRepository, CancellationToken cancellationToken);

		/// <summary>
		/// Ten entries, one per numeric raw type, each pairing the type with the matching CLR value
		/// type.
		/// </summary>
		private static readonly Dictionary<NumericDataType, SinkSampleMethod> s_typedSinkMethods = new Dictionary<NumericDataType, SinkSampleMethod>
		{
			[NumericDataType.S8] = SinkSample<sbyte>,
			[NumericDataType.U8] = SinkSample<byte>,
			[NumericDataType.S16] = SinkSample<short>,
			[NumericDataType.U16] = SinkSample<ushort>,
			[NumericDataType.S32] = SinkSample<int>,
			[NumericDataType.U32] = SinkSample<uint>,
			[NumericDataType.F32] = SinkSample<float>,
			[NumericDataType.S64] = SinkSample<long>,
			[NumericDataType.U64] = SinkSample<ulong>,
			[NumericDataType.F64] = SinkSample<double>,
		};

		private static void SinkSample<T>(ChannelDataPoint sample, IGalriRaChannelWriterRepository channelWriterRepository, CancellationToken cancellationToken) where T : struct, IEquatable<T>, IComparable<T>, IConvertible
		{
			// For example, a definition of U16 selects SinkSample<ushort>. A reading that is an
			// IChannelReading<short> then fails this test and throws.
			if (sample.ChannelReading is IChannelReading<T> reading)
			{
				// The writer is cached by channel definition id. The first sample creates it with
				// its own interval and properties, and later samples reuse it.
				var writer = (IChannelWriter<T>)channelWriterRepository.AddOrGet<T>(sample.ChannelDefinition, sample.Interval, sample.ChannelProperties);
				writer.Append(reading, cancellationToken);
			}
			else throw new DataBlockReadException($"Type mismatch: Sample's ChannelDefinition '{sample.ChannelDefinition.RawDataType}' did not match with the type of '{typeof(T).Name}'.");
		}
	}
}
