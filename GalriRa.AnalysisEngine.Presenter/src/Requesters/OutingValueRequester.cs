/*
 * Base for requesters that compute a value on demand and push it to ValueChanged subscribers.
 * Derived classes supply RequestNewValueAsync and call TriggerUpdateAsync from their event
 * handlers. Each update takes a new token from the cancellation synchronizer, fetches a value, and
 * publishes it only if that token was not cancelled meanwhile. A new subscriber is served at once
 * with its own uncancellable fetch. Unit checking and conversion helpers convert into UnitTag.
 */
using GalriRa.AnalysisEngine.Providers;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Services;
using Qualefen.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
    public abstract class OutingValueRequester<TValue>
        : IOutingValueRequester<TValue>
    {
        /// <summary>
        /// Multicast delegate invoked on each update for all subscribers; m_subscribers mirrors it
        /// so HasSubscribers can count them.
        /// </summary>
        protected ValueChangedEventHandler<TValue>? InternalValueChanged;
        private readonly ICancellationSynchronizer m_cancellationSynchronizer;
        /// <summary>
        /// Static, so one comparer is shared by every instance with the same TValue; it decides
        /// which handlers m_subscribers treats as duplicates.
        /// </summary>
        private static readonly SubscriberDelegateComparer<TValue> s_subscriberDelegateComparer = new SubscriberDelegateComparer<TValue>();
        /// <summary>
        /// Guards the delegate and the subscriber set together so add and remove keep them in step.
        /// </summary>
        private readonly object m_lock = new object();
        private readonly HashSet<ValueChangedEventHandler<TValue>> m_subscribers
            = new HashSet<ValueChangedEventHandler<TValue>>(s_subscriberDelegateComparer);

        protected OutingValueRequester
        (
            IUnitsDatabaseService unitsDatabaseService,
            ITaskRunner taskRunner,
            Func<ICancellationSynchronizer> cancellationSynchronizerFactory
        )
        {
            cancellationSynchronizerFactory.ThrowIfNull(nameof(cancellationSynchronizerFactory));
            UnitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
            TaskRunner = taskRunner.ThrowIfNull(nameof(taskRunner));

            m_cancellationSynchronizer = cancellationSynchronizerFactory();
        }

        public event ValueChangedEventHandler<TValue> ValueChanged
        {
            add
            {
                lock (m_lock)
                {
                    InternalValueChanged += value;
                    m_subscribers.Add(value);
                    // The fetch is scheduled, not awaited, so adding a handler returns before the
                    // first value arrives. This value goes only to the new subscriber, with
                    // CancellationToken.None.
                    TaskRunner.RunSilently(() => UpdateSubscriber(value));
                }
            }
            remove
            {
                lock (m_lock)
                {
                    InternalValueChanged -= value;
                    m_subscribers.Remove(value);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected abstract Task<TValue> RequestNewValueAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The fetch is skipped entirely when no one is subscribed.
        /// </summary>
        protected async Task TriggerUpdateAsync()
        {
            if (HasSubscribers)
            {
                // ConfigureAwait(true) keeps the continuations in UpdateSubscribersInternalAsync
                // on the captured context, so subscribers are invoked there.
                await UpdateSubscribersInternalAsync().ConfigureAwait(true);
            }
        }

        protected bool HasSubscribers => m_subscribers.Count > 0;

        protected IUnitsDatabaseService UnitsDatabaseService { get; }
        protected ITaskRunner TaskRunner { get; }

        private async Task UpdateSubscribersInternalAsync()
        {
            var updateCancellationToken = await m_cancellationSynchronizer
                .CancelAndCreateAsync()
                .ConfigureAwait(true);

            // A token that is already cancelled when it is returned makes this update end without
            // fetching.
            if(!updateCancellationToken.IsCancellationRequested)
            {
                try
                {
                    var value = await RequestNewValueAsync(updateCancellationToken.Token)
                        .ConfigureAwait(true);

                    // This is checked again after the fetch; if cancellation was requested
                    // meanwhile, the result is dropped and neither Value nor any subscriber
                    // changes.
                    if (!updateCancellationToken.IsCancellationRequested)
                    {
                        Value = value;
                        InternalValueChanged?.Invoke(
                            this,
                            value,
                            updateCancellationToken.Token);
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        private async Task UpdateSubscriber(ValueChangedEventHandler<TValue> subscriber)
        {
            // This fetch does not use the synchronizer, so it is never cancelled and its result
            // sets Value whenever it completes.
            var value = await RequestNewValueAsync(CancellationToken.None)
                .ConfigureAwait(true);

            Value = value;
            subscriber.Invoke(
                this,
                value,
                CancellationToken.None);
        }

        public TValue Value { get; private set; }

        public virtual UnitTag UnitTag { get; protected set; }

        /// <summary>
        /// Returns the given unit unchanged if it is valid for the quantity built from the
        /// provider's unit, and otherwise throws NotSupportedException. It relies on
        /// UnitsDatabaseService, which this constructor sets.
        /// </summary>
        protected UnitTag ThrowOrGetUnitTag(IUnitProvider provider, UnitTag unitTag)
        {
            provider.ThrowIfNull(nameof(provider));
            var quantityTag = new QuantityTag(provider.UnitTag);
            var isValidUnit = UnitsDatabaseService.IsValidUnit(quantityTag, unitTag);

            if (!isValidUnit)
            {
                throw new NotSupportedException($"Unit '{unitTag}' is not a valid unit for quantity '{quantityTag}'.");
            }

            return unitTag;
        }

        /// <summary>
        /// True whenever the two tags differ; no database lookup is made.
        /// </summary>
        protected static bool RequiresUnitConversion(IUnitProvider provider, UnitTag unitTag)
        {
            provider.ThrowIfNull(nameof(provider));
            return provider.UnitTag != unitTag;
        }

        /// <summary>
        /// When asked, converts from the provider's unit into this requester's UnitTag, so UnitTag
        /// must be set first. If the conversion fails, the input measurement is returned as is.
        /// </summary>
        protected IMeasurement TryPerformConversion
        (
            IMeasurement measurement,
            IUnitProvider provider,
            bool requiresConversion
        )
        {
            provider.ThrowIfNull(nameof(provider));

            if (requiresConversion)
            {
                var (success, convertedMeasurement) = UnitsDatabaseService.TryConvert(
                    measurement,
                    provider.UnitTag,
                    UnitTag);

                if (success)
                {
                    measurement = convertedMeasurement;
                }
            }

            return measurement;
        }
    }
}
