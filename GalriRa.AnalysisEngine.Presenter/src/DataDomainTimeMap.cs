using System.Linq;
using System.Threading.Tasks;
using Qualefen.Data;
using Qualefen.Playback;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter
{
    using System;
    using System.Threading;

    /// <summary>
    /// Maps positions between the data player and video timelines through a shared numeric domain.
    /// Domain bases and overlapping ranges are computed once, lazily, on first use.
    /// </summary>
    public class DataDomainTimeMap : IDataDomainTimeMap
    {
        private readonly TimeSpan m_playerStart;
        private readonly IDomainValueProvider<double> m_playerDomain;

        private readonly IRange m_playerDomainRange;

        private readonly TimeSpan m_videoStart;
        private readonly IDomainValueProvider<double> m_videoDomain;

        private readonly IRange m_videoDomainRange;
        private readonly TimeSpan m_videoOffset;

        private readonly TimeRangeFactory m_timeRangeFactory;

        /// <summary>
        /// This field does double duty. It holds the lock before initialization and is set to null
        /// afterwards, so a null value means the map is already initialized. It is volatile so the
        /// null check needs no lock.
        /// </summary>
        private volatile ISemaphoreSlim m_initializationLock;
        private double m_videoToPlayerDomainOffset;

        private ITimeRange m_playerRange;
        private ITimeRange m_videoRange;

        
        /// <summary>
        /// Initializes a new instance of the <see cref="DataDomainTimeMap" /> class.
        /// </summary>
        /// <param name="playerStart">The start time of the data player.</param>
        /// <param name="playerDomain">The domain of the player.</param>
        /// <param name="playerDomainRange">The range of the player.</param>
        /// <param name="videoStart">The start time of the video player.</param>
        /// <param name="videoDomain">The domain of the video.</param>
        /// <param name="videoDomainRange">The range of the video.</param>
        /// <param name="videoOffset">The offset which synchronizes the video with the specified domain.</param>
        /// <param name="semaphoreFactory">A factory which generates a semaphore for thread locking synchronization.</param>
        /// <param name="timeRangeFactory">A factory which generates time ranges.</param>
        /// <exception cref="ArgumentNullException"><paramref name="semaphoreFactory" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="timeRangeFactory" /> is <see langword="null" />.</exception>
        public DataDomainTimeMap(
            TimeSpan playerStart,
            IDomainValueProvider<double> playerDomain,
            IRange playerDomainRange,
            TimeSpan videoStart,
            IDomainValueProvider<double> videoDomain,
            IRange videoDomainRange,
            TimeSpan videoOffset,
            Func<ISemaphoreSlim> semaphoreFactory,
            TimeRangeFactory timeRangeFactory)
        {
            m_playerStart = playerStart;
            m_playerDomain = playerDomain;
            m_playerDomainRange = playerDomainRange;
            m_videoStart = videoStart;
            m_videoDomain = videoDomain;
            m_videoDomainRange = videoDomainRange;
            m_videoOffset = videoOffset;
            m_initializationLock = (semaphoreFactory ?? throw new ArgumentNullException(nameof(semaphoreFactory))).Invoke();
            m_timeRangeFactory = timeRangeFactory ?? throw new ArgumentNullException(nameof(timeRangeFactory));
        }

        /// <inheritdoc />
        public async Task<TimeSpan> ConvertPlayerPositionToVideoPositionAsync(TimeSpan playerPosition, CancellationToken cancellationToken = default)
        {
            await EnsureInitializedAsync(cancellationToken).ConfigureAwait(false);

            // Negating the offset turns the video-to-player offset into player-to-video for the
            // lookup.
            TimeSpan videoPosition = await ConvertPositionAsync(playerPosition, -m_videoToPlayerDomainOffset,
                m_playerDomain, m_playerRange, m_videoDomain, m_videoRange, cancellationToken).ConfigureAwait(false);

            // For example, with a video offset of 2 s, a mapped position of 10 s becomes 8 s. The
            // opposite conversion adds the offset before mapping, so the two directions mirror
            // each other.
            return videoPosition - m_videoOffset;
        }

        /// <inheritdoc />
        public async Task<TimeSpan> ConvertVideoPositionToPlayerPositionAsync(TimeSpan videoPosition, CancellationToken cancellationToken = default)
        {
            await EnsureInitializedAsync(cancellationToken).ConfigureAwait(false);

            TimeSpan playerPosition = await ConvertPositionAsync(videoPosition + m_videoOffset, m_videoToPlayerDomainOffset,
                m_videoDomain, m_videoRange, m_playerDomain, m_playerRange, cancellationToken).ConfigureAwait(false);

            return playerPosition;
        }

        /// <summary>
        /// Converts a position in the source domain to its corresponding position in the target domain.
        /// </summary>
        /// <param name="sourcePosition">The source position to convert.</param>
        /// <param name="sourceToTargetDomainOffset">
        /// The difference expressed at the equivalent position between the source to the target domain.
        /// </param>
        /// <param name="sourceDomain">The source domain.</param>
        /// <param name="sourceRange">The source range.</param>
        /// <param name="targetDomain">The target domain.</param>
        /// <param name="targetRange">The target range.</param>
        /// <param name="cancellationToken">
        /// The cancellation token to observe while waiting for the task to complete.
        /// </param>
        /// <returns>The position on the target timeline that is equivalent to the source position.</returns>
        /// <exception cref="OperationCanceledException">
        /// The <paramref name="cancellationToken" /> was cancelled.
        /// </exception>
        private static async Task<TimeSpan> ConvertPositionAsync(
            TimeSpan sourcePosition,
            double sourceToTargetDomainOffset,
            IDomainValueProvider<double> sourceDomain,
            ITimeRange sourceRange,
            IDomainValueProvider<double> targetDomain,
            ITimeRange targetRange,
            CancellationToken cancellationToken = default)
        {
            // Positions outside the overlapping range are shifted linearly from the nearest edge
            // instead of looked up in the domain. This also covers an uninitialized zero-length
            // range.
            if (sourcePosition <= sourceRange.Start)
            {
                return targetRange.Start + (sourcePosition - sourceRange.Start);
            }

            if (sourcePosition >= sourceRange.End)
            {
                return targetRange.End + (sourcePosition - sourceRange.End);
            }
            
            double sourceDomainValue =
                await sourceDomain.GetDomainValueAtAsync(sourcePosition, cancellationToken).ConfigureAwait(false);
            (bool foundSourceTimestamp, TimeSpan sourceTimestamp) =
                await targetDomain.TryGetTimestampForAsync(
                    sourceDomainValue + sourceToTargetDomainOffset, cancellationToken).ConfigureAwait(false);

            if (foundSourceTimestamp)
            {
                return sourceTimestamp;
            }

            // Fallback when the domain lookup fails: a linear scale between the two ranges. For
            // example, a 100 s target range over a 50 s source range gives a proportion of 2, so 5
            // s into the source maps to 10 s after the target start. The earlier edge checks
            // ensure the source duration is positive here.
            double proportion = (double) targetRange.Duration.Ticks / sourceRange.Duration.Ticks;

            return TimeSpan.FromTicks(
                (long)(targetRange.Start.Ticks + (sourcePosition - sourceRange.Start).Ticks * proportion));
        }

        /// <summary>
        /// Ensures the class is initialized prior to performing any calculations.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token to observe while waiting for the task to complete.
        /// </param>
        /// <exception cref="OperationCanceledException">
        /// The <paramref name="cancellationToken" /> was cancelled.
        /// </exception>
        private async ValueTask EnsureInitializedAsync(CancellationToken cancellationToken = default)
        {
            ISemaphoreSlim semaphore = m_initializationLock;
            if (semaphore != null)
            {
                // Double-checked locking. The field is rechecked inside the lock so only the first
                // waiter initializes. If initialization throws or is cancelled, the field stays
                // set and the next call retries.
                using (await semaphore.EnterAsync(cancellationToken)
                    .ConfigureAwait(false))
                {
                    if (m_initializationLock != null)
                    {
                        await InitializeAsync(cancellationToken).ConfigureAwait(false);
                        m_initializationLock = null;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the instance synchronously ensuring an orderly start routine.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token to observe while waiting for the task to complete.
        /// </param>
        /// <exception cref="OperationCanceledException">
        /// The <paramref name="cancellationToken" /> was cancelled.
        /// </exception>
        private async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            ITimeRange playerRange = null;
            ITimeRange videoRange = null;
            double videoToPlayerDomainOffset = double.NaN;

            if (m_playerDomain != null && m_playerDomainRange != null
                                       && m_videoDomain != null && m_videoDomainRange != null)
            {
                // Both base lookups start before either is awaited, so they run concurrently.
                Task<double> videoBaseTask = m_videoDomain.GetDomainValueAtAsync(m_videoStart, cancellationToken);

                Task<double> playerBaseTask =
                    m_playerDomain.GetDomainValueAtAsync(m_playerStart, cancellationToken);

                double videoBase = await videoBaseTask.ConfigureAwait(false);

                // The offset is the player domain value at the player start minus the video domain
                // value at the video start. For example, bases of 150 and 100 give an offset of
                // 50.
                videoToPlayerDomainOffset = -videoBase + await playerBaseTask.ConfigureAwait(false);

                // The overlap is expressed in both domains by shifting the video range by the
                // offset. For example, a player range of 0..500 and a video range of 0..300 with
                // an offset of 50 give a player window of 50..350 and a video window of 0..300.
                double playerMinimum = Math.Max(m_playerDomainRange.Minimum,
                    m_videoDomainRange.Minimum + videoToPlayerDomainOffset);

                double playerMaximum = Math.Min(m_playerDomainRange.Maximum,
                    m_videoDomainRange.Maximum + videoToPlayerDomainOffset);

                double videoMinimum = Math.Max(m_playerDomainRange.Minimum - videoToPlayerDomainOffset,
                    m_videoDomainRange.Minimum);

                double videoMaximum = Math.Min(m_playerDomainRange.Maximum - videoToPlayerDomainOffset,
                    m_videoDomainRange.Maximum);

                // If the ranges do not overlap, no ranges are built and the zero-length fallbacks
                // below are used.
                if (playerMinimum <= playerMaximum)
                {
                    Task<(bool, TimeSpan)> playerStartTask = m_playerDomain.TryGetTimestampForAsync(playerMinimum, cancellationToken);
                    Task<(bool, TimeSpan)> playerEndTask = m_playerDomain.TryGetTimestampForAsync(playerMaximum, cancellationToken);
                    Task<(bool, TimeSpan)> videoStartTask = m_videoDomain.TryGetTimestampForAsync(videoMinimum, cancellationToken);
                    Task<(bool, TimeSpan)> videoEndTask = m_videoDomain.TryGetTimestampForAsync(videoMaximum, cancellationToken);

                    Task<(bool, TimeSpan)>[] tasks =
                        {playerStartTask, playerEndTask, videoStartTask, videoEndTask};

                    await Task.WhenAll(tasks).ConfigureAwait(false);

                    // Ranges are built only if all four timestamps were found. Otherwise both
                    // ranges fall back to zero-length ranges at their start times.
                    if (tasks.All(task => task.Result.Item1))
                    {
                        playerRange =
                            m_timeRangeFactory(playerStartTask.Result.Item2, playerEndTask.Result.Item2);

                        videoRange =
                            m_timeRangeFactory(videoStartTask.Result.Item2, videoEndTask.Result.Item2);
                    }
                }
            }

            // The offset stays NaN when any domain or range is null. With zero-length ranges,
            // every position then takes an edge shift in ConvertPositionAsync and never reaches
            // the NaN lookup.
            m_videoToPlayerDomainOffset = videoToPlayerDomainOffset;
            m_playerRange = playerRange ?? m_timeRangeFactory(m_playerStart, m_playerStart);
            m_videoRange = videoRange ?? m_timeRangeFactory(m_videoStart, m_videoStart);
        }
    }
}
