using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using GalriRa.DataAccess.Data;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Finds the samples around a value in monotonic data; see <see cref="IMonotonicSampleFinder{TSampleValue}"/>.
	/// </summary>
	public interface IMonotonicSampleFinder
	{
	}

	/// <summary>
	/// Defines an interface for a constant closest-point search algorithm for monotonic data.
	/// </summary>
	/// <remarks>Monotonic data consists of values that either always increase or decrease, or steadily remain flat.</remarks>
	public interface IMonotonicSampleFinder<TSampleValue>
		: IMonotonicSampleFinder
		where TSampleValue : struct, IEquatable<TSampleValue>, IComparable<TSampleValue>
	{
		/// <summary>
		/// For a monotonic sample collection <paramref name="samples"/>, identifies an index pair that corresponds to
		/// samples from <paramref name="samples"/> that have values either side of the supplied search value
		/// <paramref name="value"/>.
		/// </summary>
		/// <param name="value">Defines the value to find in the samples.</param>
		/// <param name="samples">The monotonic samples to search.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		(int Index, int PreviousIndex, MeasurementInferenceType InferenceType) TryFindSample(
			TSampleValue value,
			IReadOnlyList<IAperiodicSample<TSampleValue>> samples,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// For a monotonic sample collection <paramref name="samples"/>, identifies an index pair that corresponds to
		/// samples from <paramref name="samples"/> that have values either side of the supplied search value
		/// <paramref name="value"/>.
		/// </summary>
		/// <param name="value">Defines the value to find in the samples.</param>
		/// <param name="samples">The monotonic samples to search.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		(int Index, int PreviousIndex, MeasurementInferenceType InferenceType) TryFindSample(
			TSampleValue value,
			IReadOnlyList<TSampleValue> samples,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a factory method for constructing instances of the <see cref="IMonotonicSampleFinder"/>
	/// implementation.
	/// </summary>
	/// <param name="sampleValueType">The sample value <see langword="struct"/> type.</param>
	/// <remarks>This is intended to permit <see cref="IMonotonicSampleFinder{T}"/> implementations to be injected as
	/// dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IMonotonicSampleFinder MonotonicSampleFinderFactory(
		Type sampleValueType);
}
