/*
 * Builds an IOutingDataSpanContext from an outing data span and an outing data context.
 */
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.Presenter.Contexts;

public delegate IOutingDataSpanContext OutingDataSpanContextFactory(
	IOutingDataSpan outingDataSpan,
	IOutingDataContext outingDataContext
);
