using System;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// Defines an interface for a factory which creates instances of the <see cref="INeighborChannelBlockDataProvider"/>
	/// class.
	/// </summary>
	public interface INeighborChannelBlockDataProviderFactory
	{
		/// <summary>
		/// Creates a new instance of the <see cref="INeighborChannelBlockDataProvider"/> that wraps the 
		/// supplied <paramref name="valueProvider"/>.
		/// </summary>
		/// <param name="valueProvider">The aperiodic channel block data provider to source values from.</param>
		/// <typeparam name="TCalibratedValue">The <see langword="struct"/> type for the calibrated value contained
		/// in the datum.</typeparam>
		INeighborAperiodicChannelBlockDataProvider<TCalibratedValue> CreateAperiodic<TCalibratedValue>(
			IAperiodicChannelBlockDataProvider<TCalibratedValue> valueProvider)
			where TCalibratedValue : struct, IEquatable<TCalibratedValue>;

		/// <summary>
		/// Creates a new instance of the <see cref="INeighborChannelBlockDataProvider"/> that wraps the 
		/// supplied <paramref name="valueProvider"/>.
		/// </summary>
		/// <param name="valueProvider">The periodic channel block data provider to source values from.</param>
		/// <typeparam name="TCalibratedValue">The <see langword="struct"/> type for the calibrated value contained
		/// in the datum.</typeparam>
		INeighborPeriodicChannelBlockDataProvider<TCalibratedValue> CreatePeriodic<TCalibratedValue>(
			IPeriodicChannelBlockDataProvider<TCalibratedValue> valueProvider)
			where TCalibratedValue : struct, IEquatable<TCalibratedValue>;

		/// <summary>
		/// Creates a new instance of the <see cref="INeighborChannelBlockDataProvider"/> that wraps the 
		/// supplied <paramref name="valueProvider"/>.
		/// </summary>
		/// <param name="valueProvider">The channel block data provider to source values from.</param>
		INeighborChannelBlockDataProvider Create(
			IChannelBlockDataProvider valueProvider);

		/// <summary>
		/// Creates a new instance of the <see cref="INeighborChannelBlockDataProvider"/> that wraps the 
		/// supplied <paramref name="valueProvider"/>.
		/// </summary>
		/// <param name="valueProvider">The typed channel block data provider to source values from.</param>
		/// <typeparam name="TCalibratedValue">The <see langword="struct"/> type for the calibrated value
		/// represented by the <paramref name="valueProvider"/> type.</typeparam>
		INeighborChannelBlockDataProvider<TCalibratedValue> CreateGeneric<TCalibratedValue>(
			IChannelBlockDataProvider<TCalibratedValue> valueProvider)
			where TCalibratedValue : struct, IEquatable<TCalibratedValue>;
	}
}
