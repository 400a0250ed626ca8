using GalriRa.DataAccess.Documents;
using Qualefen.TimeRegions;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apps.TimeRegions
{
    /// <summary>
    /// Calculates the primary/standard time regions for an <see cref="IOuting"/>, e.g. Anticipation..Follow-Through
    /// </summary>
    public interface IPrimaryTimeRegionCalculator
    {
        /// <summary>
        /// Calculate the primary time regions for the given <paramref name="outing"/>.
        /// </summary>
        /// <param name="outing"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        ValueTask<ITimeRegionCollection> CalculateAync(IOuting outing, CancellationToken cancellationToken = default);
    }
}
