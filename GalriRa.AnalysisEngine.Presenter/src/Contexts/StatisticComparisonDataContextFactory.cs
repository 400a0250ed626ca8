/*
 * Builds an IStatisticComparisonDataContext from a comparison requester and separate validity
 * flags for the primary and reference sides.
 */
using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts;

public delegate IStatisticComparisonDataContext StatisticComparisonDataContextFactory(
	IStatisticComparisonValueRequester requester,
	bool isPrimaryValid,
	bool isReferenceValid
);
