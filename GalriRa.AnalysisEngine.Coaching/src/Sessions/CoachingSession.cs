/*
 * Holds the coaching context that is currently loaded, as a notifiable value others can observe,
 * plus a unit scheme that starts as US. LoadCoachingAsync checks that the outing is local and has
 * a track. Then, while holding the shared semaphore, it builds one outing data provider for that
 * outing and one for the fastest local lap recorded on the same track, combines them through the
 * context factory and publishes the result. Clear publishes null under the same semaphore, so a
 * load and a clear never overlap.
 */
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.LocalStorage.Records;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Autofac.Features.OwnedInstances;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Coaching.Sessions;

/// <summary>
/// Defines a class that represents the current coaching session.
/// </summary>
[SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:Elements should appear in the correct order", Justification = "Observables/Properties definition needs the constructor to initialize")]
public class CoachingSession : ICoachingSession
{
    private readonly INotifiableValue<Contexts.IOutingCoachingContext> m_current;
    private readonly IOutingDataProviderAsyncFactory m_outingDataProviderAsyncFactory;
    private readonly System.Lazy<ILocalOutingRepository> m_localOutingRepository;
    private readonly Contexts.OutingCoachingContextFactory m_outingCoachingContextFactory;
    /// <summary>
    /// Injected rather than created here, so loads and clears also wait on any other code holding
    /// the same instance.
    /// </summary>
    private readonly ISemaphoreSlim m_semaphore;

    /// <summary>
    /// Initializes a new instance of the <see cref="CoachingSession"/> class using default parameters for the given backend
    /// providers that are utilized.
    /// </summary>
    /// <param name="outingDataProviderAsyncFactory">An outing data provider factory.</param>
    /// <param name="outingCoachingContextFactory">An outing coaching context factory.</param>
    /// <param name="localOutingRepository">A local repository for outings.</param>
    /// <param name="notifiableValueFactory">A factory for notifiable values.</param>
    /// <param name="semaphore">A global semaphore used to guard thread safety.</param>
    public CoachingSession(
        IOutingDataProviderAsyncFactory outingDataProviderAsyncFactory,
        Contexts.OutingCoachingContextFactory outingCoachingContextFactory,
        System.Lazy<ILocalOutingRepository> localOutingRepository,
        INotifiableValueFactory notifiableValueFactory,
        ISemaphoreSlim semaphore)
    {
        // Used only to build the two notifiable values below, so it is not kept in a field.
        notifiableValueFactory.ThrowIfNull();

        m_outingDataProviderAsyncFactory = outingDataProviderAsyncFactory.ThrowIfNull();
        m_outingCoachingContextFactory = outingCoachingContextFactory.ThrowIfNull();
        m_localOutingRepository = localOutingRepository.ThrowIfNull();
        m_semaphore = semaphore.ThrowIfNull();

        // Starts as null, so Current has no context until a load finishes, and it goes back to
        // null after Clear.
        m_current = notifiableValueFactory.Create<Contexts.IOutingCoachingContext>(null);
        // The unit scheme does not depend on loading and keeps its value across loads and clears.
        UnitSchemeTag = notifiableValueFactory.Create(UnitSchemeTags.US);
    }

    /// <inheritdoc/>
    public IReadOnlyNotifiableValue<Contexts.IOutingCoachingContext> Current => m_current;

    /// <inheritdoc/>
    public INotifiableValue<UnitSchemeTag> UnitSchemeTag { get; }

    /// <inheritdoc/>
    public async Task LoadCoachingAsync(IOuting outing, CancellationToken cancellationToken = default)
    {
        // Validate arguments
        outing.ThrowIfNull();
        // Both checks run before waiting on the semaphore, so an unusable outing fails at once
        // without queuing behind other work.
        if (!outing.IsLocal)
        {
            throw new Coaching.TimeRegions.CoachingException($"outing '{outing.Id}' is not marked as local.");
        }

        System.Guid? trackId = outing.TrackId;
        if (trackId is null)
        {
            throw new Coaching.TimeRegions.CoachingException($"outing '{outing.Id}' does not have an associated track.");
        }

        // Disposing the owned guard releases the semaphore, even when a step below throws; in that
        // case m_current keeps its previous value, because it is only assigned after both
        // providers and the context exist.
        using (Owned<ISemaphoreSlimGuard> _ = await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
        {
            // Then create an outing data provider
            IOutingDataProvider provider = await m_outingDataProviderAsyncFactory
                .CreateAsync(outing, true, cancellationToken)
                .ConfigureAwait(false);

            // The || short-circuits, so fastestOuting is read only when the lookup succeeded; a
            // fastest lap that is not local is rejected the same way as a missing one.
            if (!m_localOutingRepository.Value.TryGetFastestLapForTrackId(trackId.Value, out TimedOuting fastestOuting)
                || !fastestOuting.Outing.IsLocal)
            {
                throw new Coaching.TimeRegions.CoachingException($"Best outing '{outing.Id}' at track '{trackId.Value}' is not in the local database.");
            }

            // Second provider, for the reference lap; the context factory receives the loaded
            // outing's provider first and this one second.
            IOutingDataProvider dataProviderZeroLap = await m_outingDataProviderAsyncFactory
                .CreateAsync(fastestOuting.Outing, true, cancellationToken)
                .ConfigureAwait(false);

            // Create coaching context
            Contexts.IOutingCoachingContext coachingContext = m_outingCoachingContextFactory(
                provider,
                dataProviderZeroLap);

            // Set the current context
            m_current.Value = coachingContext;
        }
    }

    /// <inheritdoc/>
    public void Clear(CancellationToken cancellationToken = default)
    {
        // Blocks the calling thread until the semaphore is free; the using declaration releases it
        // when the method returns.
        using var guard = m_semaphore.Enter(cancellationToken);
        // The null! only silences the nullable warning; observers of Current receive null, the
        // same state as before the first load.
        m_current.Value = null!;
    }
}
