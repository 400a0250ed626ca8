/*
 * Builds an IComparisonMeasurement from a primary and a reference measurement.
 */
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Data;

public delegate IComparisonMeasurement ComparisonMeasurementFactory(
	IMeasurement primaryValue,
	IMeasurement referenceValue
);
