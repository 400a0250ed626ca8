/*
 * Creates the repository of secondary time regions for one outing data provider.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Logging;
using Qualefen.Data;
using Qualefen.TimeRegions;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

public delegate ISecondaryTimeRegionsRepository SecondaryTimeRegionsRepositoryFactory(
    IOutingDataProvider outingDataProvider);
