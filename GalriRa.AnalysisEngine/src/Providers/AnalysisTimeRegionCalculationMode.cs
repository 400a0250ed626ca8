using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers
{
	/// <summary>
	/// Defines a provider for the track definitions and corresponding time ranges an analysis takes place over.
	/// </summary>
	public interface IAnalysisTrackDefinitionProvider
	{
		/// <summary>
		/// Gets, asynchronously, the datum track definition for the supplied outing or <c>null</c> if the datum span has
		/// no track corresponding to the outing track.
		/// </summary>
		/// <param name="outing">The outing in question.</param>
		/// <param name="mode">Defines how the scaling should be determined, or whether to return the track itself.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		Task<ITrackDefinition> GetDatumTrackDefinitionOrDefaultAsync(
			IOuting outing,
			AnalysisTimeRegionCalculationMode mode,
			CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets, asynchronously, the comparison track definition for the supplied outing or <c>null</c> if the datum
		/// span has an invalid comparison.
		/// </summary>
		/// <param name="outing">The outing in question.</param>
		/// <param name="mode">Defines how the scaling should be determined, or whether to return the track itself.</param>
		/// <param name="cancellationToken">The cancellation token used to communicate cancellation requests.</param>
		Task<ITrackDefinition> GetComparisonTrackDefinitionOrDefaultAsync(
			IOuting outing,
			AnalysisTimeRegionCalculationMode mode,
			CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Defines an enumeration of available modes for calculation of the time synchronization and scaling to
	/// use when querying the <see cref="IAnalysisTrackDefinitionProvider"/>.
	/// </summary>
	public enum AnalysisTimeRegionCalculationMode
	{
		/// <summary>
		/// Uses the <see cref="ITrackDefinition.TimeToInternalDistanceScalingFactor"/>.
		/// </summary>
		Internal,

		/// <summary>
		/// Uses the <see cref="ITrackDefinition.TimeToDatumDistanceScalingFactor"/>, throwing an exception if none exists.
		/// </summary>
		Datum,

		/// <summary>
		/// Uses the <see cref="ITrackDefinition.TimeToTrackDistanceScalingFactor"/>, throwing an exception if none exists.
		/// </summary>
		Track,
	}

	/// <summary>
	/// Defines a factory method for generating instances of the <see cref="IAnalysisTrackDefinitionProvider"/>.
	/// </summary>
	/// <param name="notifiableDatumSpan">The datum span for which data should be notified of.</param>
	/// <remarks>This is intended to permit <see cref="IAnalysisTrackDefinitionProvider"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IAnalysisTrackDefinitionProvider AnalysisTrackDefinitionProviderFactory(
		IReadOnlyNotifiableValue<IOutingDataSpan> notifiableDatumSpan);
}
