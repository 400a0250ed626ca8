using System;
using Qualefen.Data;
using Qualefen.Threading;

namespace GalriRa.Apps.Operations
{
    /// <summary>
    /// Turns values reported through Progress into percentage and description values; subclasses
    /// choose how.
    /// </summary>
    public abstract class ProgressOperation<T> : IProgressOperation<T>
    {
        #region Fields

        /// <summary>
        /// Used so the percentage and description are written together and never mix values from
        /// two updates.
        /// </summary>
        private readonly object m_lock = new();
        private readonly INotifiableValue<double> m_progressPercentage;
        private readonly INotifiableValue<string> m_progressDescription;

        #endregion

        #region Construction

        protected ProgressOperation(Func<Action<T>, IProgress<T>> progressFactory,
                                    INotifiableValueFactory notifiableValueFactory,
                                    ICancellationTokenSourceFactory cancellationTokenSourceFactory)
        {
            if (progressFactory == null)
            {
                throw new ArgumentNullException(nameof(progressFactory));
            }

            if (notifiableValueFactory == null)
            {
                throw new ArgumentNullException(nameof(notifiableValueFactory));
            }

            if (cancellationTokenSourceFactory == null)
            {
                throw new ArgumentNullException(nameof(cancellationTokenSourceFactory));
            }

            m_progressPercentage = notifiableValueFactory.Create(0.0);
            // The description starts as null until the first report.
            m_progressDescription = notifiableValueFactory.Create<string>(null);

            // Progress sends each reported value to UpdateReportedProgress, so the subclass
            // override runs for every report.
            Progress = progressFactory.Invoke(UpdateReportedProgress);
            CancellationTokenSource = cancellationTokenSourceFactory.Create();
        }

        #endregion

        #region Properties

        public IReadOnlyNotifiableValue<double> ProgressPercentage => m_progressPercentage;

        public IReadOnlyNotifiableValue<string> ProgressDescription => m_progressDescription;

        /// <summary>
        /// Gets the progress sink that is informed by the wrapped operation when it progesses.
        /// </summary>
        public IProgress<T> Progress { get; }

        public ICancellationTokenSource CancellationTokenSource { get; }

        #endregion

        #region Methods

        /// <summary>
        /// The token source is never replaced, so once cancelled the operation stays cancelled.
        /// </summary>
        public void Cancel()
        {
            CancellationTokenSource.Cancel();
        }

        protected abstract void UpdateReportedProgress(T progressInfo);

        /// <summary>
        /// Updates the progress description.
        /// </summary>
        /// <param name="progressPercentage">
        /// The progress percentage. Values should be between 0 and 100.
        /// </param>
        /// <param name="progressDescription">The progress description.</param>
        /// <remarks>
        /// This method does cause notification events to occur like <see
        /// cref="INotifiableValue{T}.ValueUpdating"/>,  <see
        /// cref="INotifiableValue{T}.ValueUpdated"/> and <see
        /// cref="INotifiableValue{T}.PropertyChanged"/> to
        /// occur in a thread-safe manner.
        /// </remarks>
        protected void UpdateProgress(double progressPercentage, string progressDescription = null)
        {
            // The description is always overwritten; leaving it out sets it back to null rather
            // than keeping the old text.
            lock (m_lock)
            {
                m_progressPercentage.Value = progressPercentage;
                m_progressDescription.Value = progressDescription;
            }
        }

        /// <summary>
        /// Updates the progress description. Progress percentage is left unchanged.
        /// </summary>
        /// <param name="progressDescription">The progress description.</param>
        /// <remarks>
        /// This method does cause notification events to occur like <see
        /// cref="INotifiableValue{T}.ValueUpdating"/>,  <see
        /// cref="INotifiableValue{T}.ValueUpdated"/> and <see
        /// cref="INotifiableValue{T}.PropertyChanged"/> to
        /// occur in a thread-safe manner.
        /// </remarks>
        protected void UpdateProgressDescription(string progressDescription)
        {
            lock (m_lock)
            {
                m_progressDescription.Value = progressDescription;
            }
        }

        #endregion
    }
}
