using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Abstraction.Logging;
using Qualefen.Data;
using Qualefen.Data.Serialisation;
using Qualefen.Data.Storage;
using Qualefen.Data.Storage.Streams;
using Qualefen.TimeRegions;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections;

/// <summary>
/// Creates the secondary region repository for one outing.
/// </summary>
public delegate ISecondaryTimeRegionsRepository SecondaryTimeRegionsRepositoryFactory(
    IOutingDataProvider outingDataProvider);
