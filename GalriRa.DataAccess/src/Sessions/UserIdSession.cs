/*
 * Holds the current user ID as a notifiable value. It starts at Guid.Empty, and clearing sets it
 * back to Guid.Empty. Every update and clear, whether sync or async, takes the same semaphore, so
 * writes never overlap. Reads through Current do not take the semaphore.
 */
using Autofac.Features.OwnedInstances;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.DataAccess.Sessions
{
    /// <summary>
    /// An implementation of <see cref="IUserIdSession"/>.
    /// </summary>
    public class UserIdSession 
        : IUserIdSession
    {
        private readonly INotifiableValue<Guid> m_userId;
        private readonly ISemaphoreSlim m_semaphore;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserIdSession"/> class.
        /// </summary>
        public UserIdSession(INotifiableValueFactory notifiableValueFactory, ISemaphoreSlim semaphore)
        {
            notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory));
            m_semaphore = semaphore.ThrowIfNull(nameof(semaphore));
            // Guid.Empty is the initial value and the same value Clear and ClearAsync write, so it
            // is what readers see when no user is set.
            m_userId = notifiableValueFactory.Create<Guid>(Guid.Empty);
        }

        /// <inheritdoc/>
        public IReadOnlyNotifiableValue<Guid> Current => m_userId;

        /// <inheritdoc/>
        public ValueTask UpdateAsync(Guid userId, CancellationToken cancellationToken = default)
            => InternalUpdateAsync(userId, cancellationToken);

        /// <inheritdoc/>
        public void Update(Guid userId, CancellationToken cancellationToken = default)
            => InternalUpdate(userId, cancellationToken);

        /// <inheritdoc/>
        public ValueTask ClearAsync(CancellationToken cancellationToken = default)
            => InternalUpdateAsync(Guid.Empty, cancellationToken);

        /// <inheritdoc/>
        public void Clear(CancellationToken cancellationToken = default)
            => InternalUpdate(Guid.Empty, cancellationToken);

        private async ValueTask InternalUpdateAsync(Guid userId, CancellationToken cancellationToken = default)
        {
            // The guard is disposed when the method ends, which releases the semaphore after the
            // new value has been assigned.
            using var guard = await m_semaphore
                .EnterAsync(cancellationToken)
                .ConfigureAwait(false);

            m_userId.Value = userId;
        }

        private void InternalUpdate(Guid userId, CancellationToken cancellationToken = default)
        {
            // This is the blocking counterpart of the async path. Because both use one semaphore,
            // a sync and an async update cannot assign the value at the same time.
            using var guard = m_semaphore.Enter(cancellationToken);

            m_userId.Value = userId;
        }
    }
}
