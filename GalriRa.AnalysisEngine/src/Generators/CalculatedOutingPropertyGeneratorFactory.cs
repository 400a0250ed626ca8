/*
 * Creates a property generator bound to one outing data provider.
 */
using GalriRa.AnalysisEngine.Providers.Outing;

namespace GalriRa.AnalysisEngine.Generators;

public delegate ICalculatedOutingPropertyGenerator CalculatedOutingPropertyGeneratorFactory(IOutingDataProvider outingDataProvider);
