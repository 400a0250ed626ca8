/*
 * Holds one outing's viewing state: a time Range, an optional SubRange inside it, a cursor
 * position with its sync state, and a channel data domain built from a configuration. Only the
 * first InitializeAsync call does any work. It builds the domain, subscribes to configuration
 * changes, then picks a Range: the fastest lap (or shortest region) when no track is given or
 * Range is still zero-length, then the best track-matched region when a track is given. Every
 * change of Range here clears SubRange. Cursor and sync state raise their events only on a real
 * change, and Dispose detaches the configuration handler.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using GalriRa.DataAccess.Documents;
    using GalriRa.Geo.Tracks;
    using Qualefen;
    using Qualefen.Data;
    using Qualefen.TimeRegions;

    [System.Diagnostics.DebuggerDisplay("{Range.Value.Start,nq} .. | {SubRange.Value?.Start,nq} .. {SubRange.Value?.End,nq} | .. {Range.Value.End,nq}")]
    public class OutingDataSpan : IOutingDataSpan, IDisposable
    {
        /// <summary>
        /// Every instance starts with this zero-length Range; InitializeAsync treats a zero
        /// Duration as "no range chosen yet" and runs the fastest-lap selection.
        /// </summary>
        private static readonly Lazy<ITimeRange> s_defaultRange = new Lazy<ITimeRange>(() => new TimeRange(TimeSpan.Zero, TimeSpan.Zero), LazyThreadSafetyMode.ExecutionAndPublication);
        private readonly Qualefen.Threading.ITaskRunner m_taskRunner;
        private readonly IChannelDataDomainAsyncFactory m_channelDataDomainAsyncFactory;
        /// <summary>
        /// Whole outing, from zero to provider.Duration, built on first use; it is the fallback
        /// when no track match, fastest lap or time region is available.
        /// </summary>
        private readonly Lazy<ITimeRange> m_outingRange;
        private CursorSyncState m_cursorSyncState;
        /// <summary>
        /// 0 until the first InitializeAsync call swaps it to 1 with Interlocked, which makes
        /// initialization one-shot even for concurrent callers.
        /// </summary>
        private int m_initialized;
        private INotifiableValue<IChannelDataDomainConfiguration> m_channelDataDomainConfiguration;
        private bool m_isDisposed;
        /// <summary>
        /// Passed to the domain factory on every build, including rebuilds after a configuration
        /// change; it is set before the first build and not changed afterwards.
        /// </summary>
        private bool m_isDatum;
        private TimeSpan m_cursor = TimeSpan.Zero;

        [Obsolete("This class should be instantiated via AutoFac.")]
        public OutingDataSpan(
            IOutingDataProvider provider,
            INotifiableValueFactory notifiableValueFactory,
            Qualefen.Threading.ITaskRunner taskRunner,
            IChannelDataDomainAsyncFactory channelDataDomainAsyncFactory)
        {
            if (notifiableValueFactory is null)
            {
                throw new ArgumentNullException(nameof(notifiableValueFactory));
            }

            this.OutingDataProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            m_taskRunner = taskRunner ?? throw new ArgumentNullException(nameof(taskRunner));
            m_channelDataDomainAsyncFactory = channelDataDomainAsyncFactory ?? throw new ArgumentNullException(nameof(channelDataDomainAsyncFactory));
            // Range starts at the shared zero-length default; SubRange and ChannelDataDomain start
            // with no value until initialization fills them.
            this.Range = notifiableValueFactory.Create(s_defaultRange.Value);
            this.SubRange = notifiableValueFactory.Create<ITimeRange>();
            this.ChannelDataDomain = notifiableValueFactory.Create<IChannelDataDomain>();

            // Use a lazy instance for the outing range
            m_outingRange = new Lazy<ITimeRange>(() => new TimeRange(TimeSpan.Zero, provider.Duration), LazyThreadSafetyMode.ExecutionAndPublication);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            this.Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to cleanup all unmanaged and managed resources; <c>false</c> to only cleanup unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Calls with disposing false do nothing, and the flag makes repeated Dispose calls
            // no-ops.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                if (m_channelDataDomainConfiguration is not null)
                {
                    // Without this the configuration could still rebuild the domain after
                    // disposal; the field is null when InitializeAsync never ran, so there is no
                    // subscription to remove.
                    m_channelDataDomainConfiguration.ValueChanged -= this.ChannelDataDomainConfiguration_ValueChanged;
                }
            }
        }

        /// <inheritdoc/>
        public IOutingDataProvider OutingDataProvider { get; }

        /// <inheritdoc/>
        public IOuting Outing => this.OutingDataProvider.Outing;

        /// <inheritdoc/>
        public TimeSpan Cursor
        {
            get => m_cursor;
            set
            {
                // Assigning the current value raises no CursorChanged; the event carries the new
                // position.
                if (m_cursor != value)
                {
                    m_cursor = value;
                    this.CursorChanged?.Invoke(this, value);
                }
            }
        }

        /// <inheritdoc/>
        public CursorSyncState CursorSyncState
        {
            get => m_cursorSyncState;
            private set
            {
                // Same rule as Cursor: CursorSyncStateChanged fires only when the state actually
                // flips between values.
                if (m_cursorSyncState != value)
                {
                    m_cursorSyncState = value;
                    this.CursorSyncStateChanged?.Invoke(this, value);
                }
            }
        }

        /// <inheritdoc/>
        public event EventHandler<CursorSyncState> CursorSyncStateChanged;

        /// <inheritdoc/>
        public INotifiableValue<IChannelDataDomain> ChannelDataDomain { get; }

        /// <inheritdoc/>
        public bool HasChannelDataDomain { get; private set; }

        /// <inheritdoc/>
        public INotifiableValue<ITimeRange> Range { get; }

        /// <inheritdoc/>
        public INotifiableValue<ITimeRange> SubRange { get; }

        /// <inheritdoc/>
        public event EventHandler<TimeSpan> CursorChanged;

        /// <inheritdoc/>
        public async Task InitializeAsync(INotifiableValue<IChannelDataDomainConfiguration> channelDataDomainConfiguration, ITrackDefinition trackDefinition, bool isDatum = false, CancellationToken cancellationToken = default)
        {
            if (channelDataDomainConfiguration is null)
            {
                throw new ArgumentNullException(nameof(channelDataDomainConfiguration));
            }

            // Only the caller that swaps 0 to 1 initializes; any other call returns at once, even
            // while the first one is still awaiting, so it can see state from before
            // initialization finished.
            if (Interlocked.CompareExchange(ref m_initialized, 1, 0) == 0)
            {
                m_isDatum = isDatum;
                // The first build uses the caller's token and happens before subscribing; later
                // rebuilds come from the change handler without a token.
                await this.InitializeChannelDataDomainAsync(channelDataDomainConfiguration.Value, cancellationToken).ConfigureAwait(false);
                m_channelDataDomainConfiguration = channelDataDomainConfiguration;
                m_channelDataDomainConfiguration.ValueChanged += this.ChannelDataDomainConfiguration_ValueChanged;

                // Both blocks can run: with a track and a zero-length Range, the fastest lap is
                // chosen first and then passed to the provider as the current range for the track
                // match.
                if (trackDefinition is null || this.Range.Value.Duration == TimeSpan.Zero)
                {
                    await this.InitializeRangeToFastestAsync(this.OutingDataProvider.PrimaryTimeRegions.Value, cancellationToken).ConfigureAwait(false);
                }

                if (trackDefinition is not null)
                {
                    await this.ApplyTrackAndUpdateRangeAsync(trackDefinition, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the domain from the new configuration each time the value changes, with no
        /// cancellation.
        /// </summary>
        private async void ChannelDataDomainConfiguration_ValueChanged(object sender, ValueChangedEventArgs<IChannelDataDomainConfiguration> eventArgs)
        {
            await this.InitializeChannelDataDomainAsync(eventArgs.NewValue).ConfigureAwait(false);
        }

        /// <summary>
        /// A null configuration leaves ChannelDataDomain and HasChannelDataDomain as they were; a
        /// failed creation sets the domain to null and HasChannelDataDomain to false.
        /// </summary>
        private async ValueTask InitializeChannelDataDomainAsync(IChannelDataDomainConfiguration configuration, CancellationToken cancellationToken = default)
        {
            if (configuration is not null)
            {
                (var success, IChannelDataDomain channelDataDomain) = await m_channelDataDomainAsyncFactory.TryCreateAsync(this, configuration, m_isDatum, cancellationToken).ConfigureAwait(false);
                this.ChannelDataDomain.Value = success ? channelDataDomain : null;
                this.HasChannelDataDomain = success;
            }
        }

        /// <inheritdoc/>
        public bool ContainsOuting(IOuting outing)
        {
            if (outing is null)
            {
                throw new ArgumentNullException(nameof(outing));
            }

            return this.OutingDataProvider.ContainsOuting(outing);
        }

        /// <inheritdoc/>
        public async Task ApplyTrackAndUpdateRangeAsync(ITrackDefinition trackDefinition, CancellationToken cancellationToken = default)
        {
            var currentRange = this.Range.Value;
            // The provider receives the current Range and returns its best active region for the
            // track; a null result falls back to the whole outing.
            this.Range.Value = await this.OutingDataProvider.UpdateAndGetBestActiveTimeRegionMatchAsync(trackDefinition, currentRange, cancellationToken).ConfigureAwait(false)
                ?? m_outingRange.Value;

            // Clear the sub-range out because we have a new range, which invalidates any sub-range
            this.SubRange.Value = null;
        }

        /// <inheritdoc/>
        [System.ComponentModel.Browsable(false)]
        public void SyncCursor(TimeSpan updatedValue)
        {
            // Order matters: the cursor is set first (CursorChanged only if it moved), then the
            // state becomes Valid (CursorSyncStateChanged only if it was not), and CursorSynced
            // always fires, even when nothing changed.
            this.Cursor = updatedValue;
            this.CursorSyncState = CursorSyncState.Valid;
            this.CursorSynced?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc/>
        [System.ComponentModel.Browsable(false)]
        public event EventHandler CursorSynced;

        /// <inheritdoc/>
        [System.ComponentModel.Browsable(false)]
        public void MarkCursorSyncStateInvalid()
        {
            this.CursorSyncState = CursorSyncState.Invalid;
        }

        /// <summary>
        /// With a null collection the Range becomes the whole outing. Otherwise the choice runs on
        /// the task runner: first the fastest lap, else the shortest region by Duration, else the
        /// whole outing when there are no regions. Example: regions of 90 s, 75 s and 80 s with no
        /// fastest lap give the 75 s region.
        /// </summary>
        private async Task InitializeRangeToFastestAsync(ITimeRegionCollection timeRegions, CancellationToken cancellationToken)
        {
            ITimeRange range = m_outingRange.Value;

            if (timeRegions is not null)
            {
                // If time regions are available, initialize the range to the fastest lap
                await m_taskRunner.RunAsync(() =>
                {
                    // The first entry of a successful fastest-lap result becomes the range.
                    if (timeRegions.TryGetFastestLaps() is (true, var fastestLaps))
                    {
                        range = fastestLaps.First();
                    }
                    else
                    {
                        // If we couldn't determine the fastest lap, use the shortest time region
                        range = timeRegions.ToArray().OrderBy(t => t.Duration).FirstOrDefault()
                            ?? m_outingRange.Value;
                    }
                }, cancellationToken).ConfigureAwait(false);
            }

            // Assigned after the task runner finishes; SubRange is cleared because it belonged to
            // the old range.
            this.Range.Value = range;

            // Clear the sub-range out because we have a new range, which invalidates any sub-range
            this.SubRange.Value = null;
        }
    }
}
