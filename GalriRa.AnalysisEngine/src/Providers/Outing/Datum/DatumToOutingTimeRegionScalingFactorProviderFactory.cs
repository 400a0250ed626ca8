/*
 * Creates the datum-to-outing scaling factor provider for a tag and outing. The second factory
 * wraps it in Autofac's Owned, so its caller must dispose it to release the instance.
 */
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing.Datum;

public delegate IDatumToOutingTimeRegionScalingFactorProvider DatumToOutingTimeRegionScalingFactorProviderFactory(
    string tag,
    IOutingDataProvider outingDataProvider);

public delegate Owned<IDatumToOutingTimeRegionScalingFactorProvider>
    OwnedDatumToOutingTimeRegionScalingFactorProviderFactory(
        string tag,
        IOutingDataProvider outingDataProvider);
