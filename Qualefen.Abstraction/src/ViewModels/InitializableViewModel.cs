using Autofac;
using Qualefen.Extensions;
using Qualefen.Initialization;
using Qualefen.Presentation;
using Qualefen.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace Qualefen.ViewModels
{
    /// <summary>
    /// Represents a base class for initializable view models that can be used with the MVVM pattern.
    /// </summary>
    public abstract class InitializableViewModel: NotificationObject, IInitializableViewModel
    {
        /// <summary>
        /// Initializer reference.
        /// </summary>
        private readonly IInitializer m_initializer;

        /// <summary>
        /// Dispatcher reference.
        /// </summary>
        private readonly Lazy<IDispatcher> m_dispatcher;

        /// <summary>
        /// True if it's already disposed.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// Initializes an instance of the <see cref="InitializableViewModel"/> class.
        /// </summary>
        /// <param name="initializer">Initializer.</param>
        /// <param name="dispatcher">Dispatcher.</param>
        protected InitializableViewModel(IInitializer initializer, IDispatcher dispatcher)
        {
            dispatcher.ThrowIfNull(nameof(dispatcher));

            m_initializer = initializer.ThrowIfNull(nameof(initializer));
            // The lazy only wraps an instance that already exists, so the dispatcher is ready
            // before any event can fire.
            m_dispatcher = new Lazy<IDispatcher>(() => dispatcher, LazyThreadSafetyMode.ExecutionAndPublication);

            // Subscribing keeps this view model reachable from the initializer until Dispose
            // unsubscribes.
            m_initializer.Initialize += m_initializer_Initialize;
            m_initializer.Uninitialize += m_initializer_Uninitialize;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="InitializableViewModel"/> class.
        /// </summary>
        /// <param name="dispatcher">Dispatcher.</param>
        protected InitializableViewModel(Lazy<IDispatcher> dispatcher)
            : base(dispatcher)
        {
            // This constructor leaves the initializer null, so no events are subscribed and
            // Dispose skips the unsubscribe.
            m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first disposing call unsubscribes; later calls are no-ops. The flag is not
            // synchronized, so concurrent Dispose calls are not guarded.
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                // Null when built from the dispatcher-only constructor.
                if (m_initializer != null)
                {
                    m_initializer.Initialize -= m_initializer_Initialize;
                    m_initializer.Uninitialize -= m_initializer_Uninitialize;
                }
            }
        }

        /// <summary>
        /// Each initializer event is routed through the dispatcher so the override runs on its
        /// thread; the async lambda becomes async void, so exceptions from the override are not
        /// observed by the caller.
        /// </summary>
        internal void m_initializer_Initialize(object? sender, EventArgs e) =>
            Dispatcher.CallOrInvoke(new Action(async () => await OnInitializeAsync(CancellationToken.None).ConfigureAwait(true)));

        internal void m_initializer_Uninitialize(object? sender, EventArgs e) =>
            Dispatcher.CallOrInvoke(new Action(async () => await OnUninitializeAsync(CancellationToken.None).ConfigureAwait(true)));

        /// <summary>
        /// Gets the dispatcher.
        /// </summary>
        protected IDispatcher Dispatcher => m_dispatcher.Value;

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
