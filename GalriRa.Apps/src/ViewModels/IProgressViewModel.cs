using GalriRa.Apps.Operations;
using Qualefen.Logging;
using Qualefen.Input;
using System;

namespace GalriRa.Apps.ViewModels
{
    /// <summary>
    /// Interface for <see cref="IProgressOperation"/> user experiences
    /// </summary>
    public interface IProgressViewModel<TProgressOperation>
        : IDisposable
        where TProgressOperation : IProgressOperation
    {
        /// <summary>
        /// Controls whether the progress UI is visible.
        /// </summary>
        bool Show { get; set; }

        /// <summary>
        /// Progress of the current operation as a percentage.
        /// </summary>
        double ProgressPercentage { get; }

        /// <summary>
        /// Text that describes the current stage of the operation.
        /// </summary>
        string ProgressDescription { get; }

        /// <summary>
        /// True when <see cref="CancelCommand"/> has been exercised
        /// </summary>
        bool Cancelled { get; }

        /// <summary>
        /// Requests cancelling the current progress operation
        /// </summary>
        ICommand CancelCommand { get; }

        /// <summary>
        /// Binds the view model to a new operation, replacing the previous one.
        /// </summary>
        void Reset(TProgressOperation operation);
    }
}
