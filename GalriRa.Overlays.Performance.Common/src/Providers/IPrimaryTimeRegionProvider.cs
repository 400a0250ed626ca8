using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Overlays.Performance.Common.Providers;

/// <summary>
/// Abstraction over an <see cref="ITimeRegionCollection"/> factory i.e. running the
/// calculation for the specific <see cref="IOuting"/>.
/// </summary>
public interface IPrimaryTimeRegionProvider
{
	/// <summary>
	/// Attempts to calculate the <see cref="ITimeRegionCollection"/> concrete type for the
	/// <see cref="IOuting"/> type primary only time regions.
	/// </summary>
	/// <param name="outing">The target <see cref="IOuting"/> instance</param>
	/// <param name="cancellationToken">Cancellation token</param>
	/// <returns>
	/// The concrete <see cref="ITimeRegionCollection"/> type instance or null if a track could not
	/// be found or the <see cref="IOuting.TypeTag"/> is unsupported.
	/// </returns>
	ValueTask<ITimeRegionCollection> CalculateAync(IOuting outing, CancellationToken cancellationToken = default)
		;
}
