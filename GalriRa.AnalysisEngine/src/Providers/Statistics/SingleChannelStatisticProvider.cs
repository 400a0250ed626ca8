/*
 * Computes single-channel statistics per time range and caches them, so that several statistic
 * providers of the same input type can share one pass over the channel data. Each provider's cache
 * entry for a range can be absent, a null prefetch marker, the completion task of a running
 * calculation, or the finished measurement, and a failed calculation removes it. A caller that
 * finds no usable entry enters a per-channel semaphore, becomes owner and invites every sibling
 * that holds a prefetch marker for that range. The owner then builds one calculation with a
 * calculator per collaborator, runs it outside the semaphore and writes each result back to its
 * collaborator, while other callers wait on the task and read the cache again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class SingleChannelStatisticProvider<TInputValue> :
        ISingleChannelStatisticProvider<TInputValue>
        where TInputValue : struct, IEquatable<TInputValue>
    {
        /// <summary>
        /// A range stored with this null value has been requested but has no calculation attached
        /// yet; only entries in this state accept a calculation invitation.
        /// </summary>
        private const object s_prefetchMarker = null;

        private readonly ISingleChannelStatisticCalculatorFactory                                    m_calculatorFactory;
        private readonly IChannelDataProvider<TInputValue>                                           m_channel;
        /// <summary>
        /// Invoked anew for each calculation this provider owns, so it sees the siblings that exist
        /// at that moment.
        /// </summary>
        private readonly Func<IEnumerable<IStatisticProvider>>                                       m_siblings;
        private readonly SingleChannelStatisticCalculationFactory<TInputValue>                       m_calculationFactory;
        private readonly ITaskRunner                                                                 m_taskRunner;
        private readonly IStatisticsSemaphoreRepository m_statisticsSemaphoreRepository;

        /// <summary>
        /// The owner of a calculation writes the completion task, the result or the removal into
        /// this dictionary through the private handlers below, so one provider's entries are
        /// changed by another provider.
        /// </summary>
        private readonly ConcurrentDictionary<ITimeRange, object /*IMeasurement | Task<IMeasurement> | null*/> m_cache = new ConcurrentDictionary<ITimeRange, object>();

        [Obsolete( "This class should be instantiated via AutoFac." )]
        public SingleChannelStatisticProvider(
            ISingleChannelStatisticCalculatorFactory                  calculatorFactory,
            IChannelDataProvider<TInputValue>                         channel,
            UnitTag                                                   unitTag,
            Func<IEnumerable<IStatisticProvider>>                     siblings,
            SingleChannelStatisticCalculationFactory<TInputValue>     calculationFactory,
            ITaskRunner                                               taskRunner,
            IStatisticsSemaphoreRepository statisticsSemaphoreRepository)
        {
            m_calculatorFactory             = calculatorFactory.ThrowIfNull( nameof( calculatorFactory ) );
            m_channel                       = channel.ThrowIfNull( nameof( channel ) );
            m_siblings                      = siblings.ThrowIfNull( nameof( siblings ) );
            m_calculationFactory            = calculationFactory.ThrowIfNull( nameof( calculationFactory ) );
            m_taskRunner                    = taskRunner.ThrowIfNull( nameof( taskRunner ) );
            m_statisticsSemaphoreRepository = statisticsSemaphoreRepository.ThrowIfNull( nameof( statisticsSemaphoreRepository ) );

            UnitTag = unitTag;
        }

        public UnitTag UnitTag { get; }

        /// <summary>
        /// TryAdd leaves an existing task or result untouched, so prefetching never replaces a
        /// running or finished calculation; it only makes this provider eligible to join the next
        /// calculation a sibling owns for the range.
        /// </summary>
        public void PrefetchStatistic( ITimeRange range )
        {
            m_cache.TryAdd( range, s_prefetchMarker );
        }

        public async ValueTask<IMeasurement> GetStatisticAsync( ITimeRange range, Task prefetchUntil = null, CancellationToken cancellationToken = default )
        {
            // A missing entry and a bare prefetch marker are treated alike, because in both cases
            // nothing is running yet and something must start the calculation.
            if ( !m_cache.TryGetValue( range, out var value ) || value == null )
            {
                if ( prefetchUntil == null )
                {
                    return await PrepareStatisticAsync( range, cancellationToken ).ConfigureAwait( false );
                }
                else
                {
                    // With prefetchUntil given, the provider only marks the range and waits, so a
                    // sibling that starts a calculation before prefetchUntil completes can include
                    // it; afterwards it reads again and, if still nothing is stored, owns the
                    // calculation itself.
                    PrefetchStatistic( range );
                    await prefetchUntil.ConfigureAwait( false );
                    return await GetStatisticAsync( range, cancellationToken: cancellationToken ).ConfigureAwait( false );
                }
            }

            switch ( value )
            {
                // A task here is a completion event that ends normally on both success and
                // failure, so the cache is read again: after success it holds the measurement,
                // after failure the entry is gone and the recursive call starts over.
                case Task calculationTask:
                    await calculationTask.ConfigureAwait( false );
                    return await GetStatisticAsync( range, prefetchUntil, cancellationToken ).ConfigureAwait( false );
                default:
                    return (IMeasurement) value;
            }
        }

        /// <summary>
        /// Returns null when the stored measurement is not a TMeasurement, since the conversion
        /// uses as.
        /// </summary>
        public async ValueTask<TMeasurement> GetStatisticAsync<TMeasurement>( ITimeRange range, Task prefetchUntil = null, CancellationToken cancellationToken = default )
            where TMeasurement : class, IMeasurement
        {
            var measurement = await GetStatisticAsync( range, prefetchUntil, cancellationToken ).ConfigureAwait( false );
            return measurement as TMeasurement;
        }

        /// <summary>
        /// Tries to become owner of the calculation for range; if another caller already claimed
        /// it, it falls back to waiting on that work through GetStatisticAsync.
        /// </summary>
        private async Task<IMeasurement> PrepareStatisticAsync( ITimeRange range, CancellationToken cancellationToken )
        {
            ISingleChannelStatisticCalculation<TInputValue> calculation;
            TaskCompletionSource<bool> completionEventSource = null;
            List<SingleChannelStatisticProvider<TInputValue>> collaborators = null;

            // This lock is required in order to prevent a deadlock when using the async APIs
            // for reading and prefetching statistics.
            using ( await m_statisticsSemaphoreRepository.EnterAsync( m_channel.AliasedTag, cancellationToken ).ConfigureAwait( false ) )
            {
                // Checked again under the semaphore because another caller may have claimed the
                // range between the unlocked check in GetStatisticAsync and acquiring the lock.
                if ( !m_cache.TryGetValue( range, out var current ) || current == null )
                {
                    //
                    // Este provedor é o Owner, e portanto é o Único responsável por criar o calculo!
                    //

                    completionEventSource = new TaskCompletionSource<bool>();
                    // Ensures a null marker exists, so that this provider, when m_siblings returns
                    // it, accepts its own invitation and gets the completion task like any other
                    // collaborator.
                    PrefetchStatistic( range );
                    collaborators = InviteSiblingsToCalculation( range, m_siblings(), completionEventSource.Task );
                }
            }

            // collaborators stays null only when the range already had a task or a result, so this
            // caller just waits for it or reads it.
            if ( collaborators == null )
            {
                return await GetStatisticAsync( range, cancellationToken: cancellationToken ).ConfigureAwait( false );
            }

            try
            {
                //
                // O calculo é efetuado sem ter um semaphore criado permitindo que diversas threads
                // calculem multiplas estatísticas (de diferentes canais) e não fiquem bloqueadas umas pelas outras.
                //
                calculation = m_calculationFactory( m_channel, range );
                foreach ( var collaborator in collaborators )
                {
                    // Calculators are added in collaborator order, and results are later matched
                    // to collaborators by position, so the calculation has to return them in that
                    // same order.
                    calculation.Add( collaborator.CreateCalculator( range ) );
                }

                var results = await m_taskRunner.RunAsync( () => calculation.CalculateAsync( cancellationToken ), cancellationToken ).ConfigureAwait( false );

                // Zip pairs each collaborator with the result at the same position and stops at
                // the shorter sequence.
                foreach ( var (collaborator, result) in collaborators.Zip( results, ( a, b ) => (a, b) ) )
                {
                    collaborator.HandleCalculationSuccess( range, result );
                }
            }
            catch
            {
                // Any exception, cancellation included, clears the entry of every collaborator, so
                // later callers start a fresh calculation instead of waiting on a task that
                // carries no result.
                foreach ( var collaborator in collaborators )
                {
                    collaborator.HandleCalculationAbort( range );
                }

                throw;
            }
            finally
            {
                // Completing the event in finally wakes every waiter after both success and
                // failure; they read the cache to tell which happened, and the bool result is
                // never read.
                completionEventSource.SetResult( false );
            }

            // Re-Get value as it may missing from the cache.
            // Another thread may have just removed it.
            m_cache.TryGetValue( range, out var value );
            return (IMeasurement) value;
        }

        /// <summary>
        /// OfType keeps only providers of this same generic type, so providers over another input
        /// type never join; accepting siblings are returned in the order the sequence yields them.
        /// </summary>
        private static List<SingleChannelStatisticProvider<TInputValue>> InviteSiblingsToCalculation( ITimeRange range, IEnumerable<IStatisticProvider> siblings, Task completionEvent )
        {
            var potentialCollaborators = new List<SingleChannelStatisticProvider<TInputValue>>();

            foreach ( var sibling in siblings.OfType<SingleChannelStatisticProvider<TInputValue>>() )
            {
                if ( sibling.AcceptOrDeclineCalculationInvitation( range, completionEvent ) )
                {
                    potentialCollaborators.Add( sibling );
                }
            }

            return potentialCollaborators;
        }

        /// <summary>
        /// Accepts only when the range is marked but has no task or result; accepting replaces the
        /// marker with the owner's completion event, so this provider's readers wait on it.
        /// </summary>
        private bool AcceptOrDeclineCalculationInvitation( ITimeRange range, Task completionEvent )
        {
            var willAcceptInvitation = false;

            if ( m_cache.TryGetValue( range, out var value ) && value == null )
            {
                willAcceptInvitation = true;
                m_cache[range] = completionEvent;
            }

            return willAcceptInvitation;
        }

        private ISingleChannelStatisticCalculator<TInputValue> CreateCalculator( ITimeRange range )
        {
            return m_calculatorFactory.Create<TInputValue>( range, m_channel );
        }

        private void HandleCalculationSuccess( ITimeRange range, IMeasurement result )
        {
            m_cache[range] = result;
        }

        /// <summary>
        /// Removing rather than restoring the marker means the provider takes no further
        /// invitations for the range until it is prefetched or read again.
        /// </summary>
        private void HandleCalculationAbort( ITimeRange range )
        {
            m_cache.TryRemove( range, out _ );
        }
    }
}
