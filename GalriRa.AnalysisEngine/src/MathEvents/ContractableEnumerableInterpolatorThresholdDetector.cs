using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Interpolation;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.MathEvents
{
	/// <summary>
	/// Defines an interface that the event configuration expects to be able to talk to, to detect event boundaries when
	/// calculating events on a data set.
	/// </summary>
	/// <remarks>Note the importance of both the injection of <see cref="ThresholdDetectorFactory"/> and this interface.
	/// In particular:
	/// <list type="bullet">
	/// <item>the interface permits deadzones to be applied: the <see cref="IEnumerableInterpolatorThresholdDetector"/>
	/// does not, for performance reasons, meaning that only a single low and high threshold are permissable.</item>
	/// <item>the constructor permits the <see cref="IInterpolator"/> to be selected: the
	/// <see cref="IEnumerableInterpolatorThresholdDetector"/> assumes a <see cref="LinearInterpolator"/> will be used and
	/// does not provide an option for choosing an alternative.</item>
	/// </list></remarks>
	public interface IThresholdDetector
	{
		/// <summary>
		/// Constructs an <see cref="IAsyncEnumerable{T}"/> containing the points in the data set supplied at which
		/// thresholds were crossed.
		/// </summary>
		/// <param name="data">The data set to apply thresholds to.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		/// <remarks>If the supplied <paramref name="data"/> contains <c>null</c> data points,
		/// they are ignored.</remarks>
		public IAsyncEnumerable<(TimeSpan time, string tag)> DetectAsync(
			IAsyncEnumerable<(TimeSpan time, double value)> data,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines a factory method for constructing <see cref="IThresholdDetector"/> instances.
	/// </summary>
	/// <param name="upThresholds">A collection of (value, tag) pairs defining the low-to-high transition threshold values
	/// and their corresponding tags.</param>
	/// <param name="downThresholds">A collection of (value, tag) pairs defining the high-to-low transition threshold
	/// values and their corresponding tags.</param>
	/// <param name="activationThresholdValue">The optional value which, when passed during the scan for boundaries, the
	/// activation tag is returned at that position.</param>
	/// <param name="activationTag">The tag to use for the activation threshold. Defaults to <c>aLap</c>.</param>
	/// <param name="deactivationTag">The tag to use for the deactivation threshold. Defaults to <c>dLap</c>.</param>
	/// <remarks>This delegate is intended to express dependencies of ctor-injected instances on
	/// <see cref="IThresholdDetector"/>. It is recommended that only a single instance is required of such classes: this
	/// delegate will assist in instantiating single-transition instances of the <see cref="IThresholdDetector"/> for
	/// usage in such scenarios.</remarks>
	public delegate IThresholdDetector ThresholdDetectorFactory(
		IEnumerable<(double value, string tag)> upThresholds,
		IEnumerable<(double value, string tag)> downThresholds,
		double? activationThresholdValue = default,
		string activationTag = default,
		string deactivationTag = default);

	/// <summary>
	/// Defines a factory method for constructing <see cref="IThresholdDetector"/> instances.
	/// </summary>
	/// <param name="upThresholds">A collection of (value, tag) pairs defining the low-to-high transition threshold values
	/// and their corresponding tags.</param>
	/// <param name="downThresholds">A collection of (value, tag) pairs defining the high-to-low transition threshold
	/// values and their corresponding tags.</param>
	/// <param name="activationThresholdValue">The optional value which, when passed during the scan for boundaries, the
	/// activation tag is returned at that position.</param>
	/// <param name="activationTag">The tag to use for the activation threshold. Defaults to <c>aLap</c>.</param>
	/// <param name="deactivationTag">The tag to use for the deactivation threshold. Defaults to <c>dLap</c>.</param>
	/// <remarks>This delegate is intended to express dependencies of ctor-injected instances on
	/// <see cref="IThresholdDetector"/>. It is recommended that only a single instance is required of such classes: this
	/// delegate will assist in instantiating single-transition instances of the <see cref="IThresholdDetector"/> for
	/// usage in such scenarios.</remarks>
	public delegate IThresholdDetector ThresholdDetectorWithUnitsFactory(
		UnitTag dataUnitTag,
		IEnumerable<(UnitTag units, double value, string tag)> upThresholds,
		IEnumerable<(UnitTag units, double value, string tag)> downThresholds,
		(UnitTag units, double value)? activationThreshold = default,
		string activationTag = default,
		string deactivationTag = default);
}
