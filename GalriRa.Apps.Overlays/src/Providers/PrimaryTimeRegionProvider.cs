/*
 * Computes the primary time regions for an outing by passing the call to the injected calculator.
 * It turns the calculator's calculation exception into the provider's own exception type, so
 * overlay callers handle only provider errors.
 */
namespace GalriRa.Apps.Overlays.Providers;

using System.Threading;
using System.Threading.Tasks;

using GalriRa.DataAccess.Documents;

using Apps.TimeRegions;

using Qualefen.Extensions;
using Qualefen.TimeRegions;

using GalriRa.Overlays.Performance.Common.Providers;

public class PrimaryTimeRegionProvider : IPrimaryTimeRegionProvider
{
    private readonly IPrimaryTimeRegionCalculator m_primaryTimeRegionCalculator;

    public PrimaryTimeRegionProvider( IPrimaryTimeRegionCalculator primaryTimeRegionCalculator )
    {
        m_primaryTimeRegionCalculator = primaryTimeRegionCalculator
           .ThrowIfNull( nameof(primaryTimeRegionCalculator) );
    }

    /// <exception cref="PrimaryTimeRegionProviderException"></exception>
    public async ValueTask<ITimeRegionCollection> CalculateAync(
        IOuting                 outing,
        CancellationToken cancellationToken = default )
    {
        try
        {
            // ConfigureAwait(false) lets the rest of the method run without returning to the
            // caller's synchronization context.
            ITimeRegionCollection result = await m_primaryTimeRegionCalculator
               .CalculateAync( outing, cancellationToken )
               .ConfigureAwait( false );

            return result;
        }
        catch ( PrimaryTimeRegionCalculationException exception )
        {
            // The message is reused and the calculator's exception kept as the inner exception.
            // Other exception types, including cancellation, pass through unchanged.
            throw new PrimaryTimeRegionProviderException( exception.Message, exception );
        }
    }
}
