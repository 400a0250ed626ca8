using System;

namespace GalriRa.Apps.Operations
{
    /// <summary>
    /// Provides a simple object for representating an <see cref="IProgress{T}"/>.
    /// </summary>
    public class Progress<T> : IProgress<T>
    {
        #region Fields

        /// <summary>
        /// Holds the callback used to receive progress invocations.
        /// </summary>
        private readonly Action<T> m_progressCallback;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Progress{T}"/> class.
        /// </summary>
        public Progress(Action<T> progressCallback)
        {
            // The callback is required, because Report calls it with no null check.
            m_progressCallback = progressCallback ?? throw new ArgumentNullException(nameof(progressCallback));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reports the specified value.
        /// </summary>
        /// <param name="value">The value to report.</param>
        public void Report(T value)
        {
            // Runs synchronously on the caller's thread with no context capture, unlike the
            // framework Progress<T>.
            m_progressCallback.Invoke(value);
        }

        #endregion
    }
}
