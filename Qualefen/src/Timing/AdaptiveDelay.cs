using System;
using System.Threading;

namespace Qualefen.Timing
{
    /// <summary>
    /// Increases or decreases a time span to handle shifting resource usage.
    /// </summary>
    public class AdaptiveDelay : IAdaptiveDelay
    {
        #region Private Constant Fields

        private const double s_identityFactor = 1.0;

        #endregion

        #region Private Fields

        private readonly TimeSpan m_initialDelay;

        private readonly object m_lock = new object();

        private readonly double m_upFactor;

        private readonly TimeSpan m_maxDelay;

        private readonly double m_downFactor;

        private readonly TimeSpan m_minDelay;

        private long m_delayTicks;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AdaptiveDelay" /> class.
        /// </summary>
        /// <param name="initialDelay">The initial delay.</param>
        /// <param name="upFactor">The up factor.</param>
        /// <param name="maxDelay">The max delay.</param>
        /// <param name="downFactor">The down factor.</param>
        /// <param name="minDelay">The min delay.</param>
        public AdaptiveDelay(TimeSpan initialDelay, double upFactor, TimeSpan maxDelay, double downFactor, TimeSpan minDelay)
        {
            // Factors must move the delay in the right direction: up above 1.0, down below 1.0.
            // The min and max limits are not checked against each other or against the initial
            // delay.
            if (upFactor <= s_identityFactor) throw new ArgumentOutOfRangeException(nameof(upFactor));
            if (downFactor >= s_identityFactor) throw new ArgumentOutOfRangeException(nameof(downFactor));
            m_initialDelay = initialDelay;
            m_upFactor = upFactor;
            m_maxDelay = maxDelay;
            m_downFactor = downFactor;
            m_minDelay = minDelay;

            // The delay is stored as ticks in a long so Value can read it atomically with
            // Volatile.Read without taking the lock.
            m_delayTicks = initialDelay.Ticks;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a <see cref="TimeSpan" />
        /// value that defines the time interval.
        /// </summary>
        public TimeSpan Value => new TimeSpan(Volatile.Read(ref m_delayTicks));

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the current state to the initial state.
        /// </summary>
        public void Reset()
        {
            lock (m_lock)
            {
                m_delayTicks = m_initialDelay.Ticks;
            }
        }

        /// <summary>
        /// Updates the Value to represent the adaptive time.
        /// </summary>
        /// <param name="tooQuick">
        /// <see langword="true" />
        ///  if too quick(ie. the Delay is too small), or <see langword="false" />  if too slow (ie. the Delay is too big),
        /// or <see langword="null" />.
        /// </param>
        public void Update(bool? tooQuick)
        {
            // A null argument means no feedback, and the delay is left unchanged.
            if (!tooQuick.HasValue) return;

            lock (m_lock)
            {
                // Example: 100 ms with up factor 2.0 and max 150 ms becomes 150 ms; with down
                // factor 0.5 and min 20 ms it becomes 50 ms. Writers share the lock so concurrent
                // updates never lose a step.
                m_delayTicks = tooQuick.GetValueOrDefault()
                                   ? Math
                                    .Min((long)(m_delayTicks * m_upFactor), m_maxDelay.Ticks)
                                   : Math
                                    .Max((long)(m_delayTicks * m_downFactor), m_minDelay.Ticks);
            }
        }
        #endregion
    }
}
