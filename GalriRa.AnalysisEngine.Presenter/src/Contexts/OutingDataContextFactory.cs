/*
 * Signature for building an IOutingDataContext from a given IOutingDataProvider.
 */
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.Presenter.Contexts;

public delegate IOutingDataContext OutingDataContextFactory(IOutingDataProvider outingDataProvider);
