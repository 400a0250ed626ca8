using System;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math
{
	/// <summary>
	/// An <see cref="IMeasurement"/> that also has information about the offset used to access it.
	/// </summary>
	public interface INeighborMeasurement
		: IMeasurement
	{
		/// <summary>
		/// The value offset from the original time at which the measurement was acquired.
		/// </summary>
		public TimeSpan Offset
		{ get; }
	}

	/// <summary>
	/// An <see cref="IMeasurement{TValue}"/> that also has information about the offset used to access it.
	/// </summary>
	/// <typeparam name="TValue">The type of the measured value.</typeparam>
	public interface INeighborMeasurement<TValue>
		: INeighborMeasurement,
		  IMeasurement<TValue>
		where TValue : struct, IEquatable<TValue>
	{
	}

	/// <summary>
	/// An interface for creating instances of implementations of the <see cref="INeighborMeasurement"/>
	/// interface.
	/// </summary>
	public interface INeighborMeasurementFactory
	{
		/// <summary>
		/// Creates an instance of the <see cref="INeighborMeasurement"/> interface.
		/// </summary>
		/// <param name="offset">The offset of the <paramref name="value"/> from the original time that was requested.</param>
		/// <param name="value">The calibrated value corresponding to the time <paramref name="offset"/> from the
		/// original time that was requested.</param>
		/// <param name="inferenceType">The inference type for the measurement.</param>
		/// <typeparam name="TValue">The <see langword="struct"/> type for the raw value contained in the measurement.
		/// </typeparam>
		INeighborMeasurement<TValue> Create<TValue>(
			TimeSpan offset,
			TValue? value,
			MeasurementInferenceType inferenceType = default)
			where TValue : struct, IEquatable<TValue>;
	}
}
