using System;
using System.Collections.Generic;
using System.Threading;

using GalriRa.DataAccess.Data;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
	/// <summary>
	/// Defines a search algorithm for locating aperiodic samples by time.
	/// </summary>
	public interface IAperiodicSampleFinder
	{
		/// <summary>
		/// Identifies an index pair corresponding to samples from <paramref name="samples"/> either side of the
		/// supplied <paramref name="time"/>.
		/// </summary>
		/// <typeparam name="TCalibratedValue">The calibrated value <see langword="struct"/> type.</typeparam>
		/// <param name="time">The time to find in the samples.</param>
		/// <param name="samples">The samples to search.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		(int SampleIndex, int PreviousSampleIndex, MeasurementInferenceType Mode) TryFindSamples<TCalibratedValue>(
			TimeSpan time,
			IReadOnlyList<IAperiodicSample<TCalibratedValue>> samples,
			CancellationToken cancellationToken = default)
			where TCalibratedValue : struct;
	}
}
