/*
 * Progress operation whose reports carry only text. Each string reported through Progress becomes
 * the new description. This class never changes the percentage, which starts at zero in the base
 * class.
 */
using System;
using Qualefen.Data;
using Qualefen.Threading;

namespace GalriRa.Apps.Operations
{
    public class IndeterminateProgressOperation : ProgressOperation<string>, IIndeterminateProgressOperation
    {
        #region Construction

        public IndeterminateProgressOperation(Func<Action<string>, IProgress<string>> progressFactory,
                                              INotifiableValueFactory notifiableValueFactory,
                                              ICancellationTokenSourceFactory cancellationTokenSourceFactory)
            : base(progressFactory, notifiableValueFactory, cancellationTokenSourceFactory) { }
        #endregion

        #region Methods

        /// <summary>
        /// Called by the Progress sink that the base constructor builds.
        /// </summary>
        protected override void UpdateReportedProgress(string progressInfo)
        {
            UpdateProgressDescription(progressInfo);
        }

        #endregion
    }
}
