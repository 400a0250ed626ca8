using Qualefen.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Initialization
{
    /// <summary>
    /// Base class for initializable objects.
    /// </summary>
    public abstract class Initializable: IInitializable, IDisposable
    {
        /// <summary>
        /// True if it's already disposed.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// Represents an initializer reference.
        /// </summary>
        private readonly IInitializer m_initializer;

        /// <summary>
        /// Initializes an instance of the <see cref="Initializable"/> class.
        /// </summary>
        /// <param name="initializer">Initializer.</param>
        protected Initializable(IInitializer initializer)
        {
            // Subscribing here ties this object's lifetime to the initializer until Dispose runs.
            m_initializer = initializer.ThrowIfNull(nameof(initializer));
            m_initializer.Initialize += m_initializer_Initialize;
            m_initializer.Uninitialize += m_initializer_Uninitialize;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Initializable"/> class.
        /// </summary>
        protected Initializable() { }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            // The first disposing call unsubscribes; later calls do nothing.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                if (m_initializer != null)
                {
                    m_initializer.Initialize -= m_initializer_Initialize;
                    m_initializer.Uninitialize -= m_initializer_Uninitialize;
                }
            }
        }

        /// <summary>
        /// async void: exceptions thrown by OnInitializeAsync go to the synchronization context
        /// instead of to the initializer.
        /// </summary>
        private async void m_initializer_Initialize(object? sender, EventArgs e) =>
            await OnInitializeAsync(CancellationToken.None).ConfigureAwait(true);

        private async void m_initializer_Uninitialize(object? sender, EventArgs e) =>
            await OnUninitializeAsync(CancellationToken.None).ConfigureAwait(true);

        /// <summary>
        /// Implement this method for initialization logic.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A task.</returns>
        protected abstract Task OnInitializeAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Implement this method for tear down logic.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A task.</returns>
        protected abstract Task OnUninitializeAsync(CancellationToken cancellationToken);

        /// <inheritdoc/>
        public async ValueTask InitializeAsync(CancellationToken cancellationToken = default)
            => await OnInitializeAsync(cancellationToken).ConfigureAwait(false);

        /// <inheritdoc/>
        public async ValueTask UninitializeAsync(CancellationToken cancellationToken = default)
            => await OnUninitializeAsync(cancellationToken).ConfigureAwait(false);
    }
}
