using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    /// <summary>
    /// Contains the required information for rendering the statistic comparison visualisation.
    /// </summary>
    public class StatisticComparisonDataContext : IStatisticComparisonDataContext
    {
        /// <summary>
        /// Will throw <see cref="System.ArgumentNullException"/> if provided a <c>null</c> <paramref name="requester"/>
        /// while <paramref name="isReferenceValid"/> and/or <paramref name="isPrimaryValid"/> is <c>true</c>.
        /// </summary>
        public StatisticComparisonDataContext(IStatisticComparisonValueRequester requester, bool isPrimaryValid, bool isReferenceValid)
        {
            // A null requester is allowed only when neither side is valid, so consumers may skip
            // the requester whenever both flags are false.
            if ((isReferenceValid || isPrimaryValid) && requester == null)
                throw new System.ArgumentNullException(nameof(requester));

            IsReferenceValid = isReferenceValid;
            IsPrimaryValid = isPrimaryValid;
            Requester = requester;
        }

        /// <inheritdoc />
        public bool IsPrimaryValid { get; }

        /// <inheritdoc />
        public bool IsReferenceValid { get; }

        /// <inheritdoc />
        public IStatisticComparisonValueRequester Requester { get; }
    }
}
