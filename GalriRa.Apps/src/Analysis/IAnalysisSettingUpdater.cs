/*
 * Declares the updater contracts, along with factory delegates that build updaters from
 * per-session arguments such as the analysis session or the notifiable value to write into. The
 * three synchronous updaters share IAnalysisSettingUpdater's Initialize. The time-region updater
 * has its own InitializeAsync because its work is awaited.
 */
using System.Threading;
using Qualefen.Data;
using Qualefen.Threading;
using GalriRa.Tags.Schema;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Presenter;

namespace GalriRa.Apps.Analysis
{
    public delegate IAnalysisTimeRegionCalculationModeSettingUpdater AnalysisTimeRegionCalculationModeSettingUpdaterFactory(IAnalysisSession analysisSession);

    public delegate IDistanceDomainChannelAnalysisSettingUpdater DistanceDomainChannelAnalysisSettingUpdaterFactory(INotifiableValue<IChannelDataDomainConfiguration> analysisSetting);

    public delegate IDomainModeAnalysisSettingUpdater DomainModeAnalysisSettingUpdaterFactory(INotifiableValue<DomainType> analysisSetting);

    public delegate IUnitSchemeAnalysisSettingUpdater UnitSchemeAnalysisSettingUpdaterFactory(INotifiableValue<UnitSchemeTag> analysisSetting);

    public interface IAnalysisSettingUpdater
    {
        void Initialize(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Does not derive from IAnalysisSettingUpdater, so it cannot be driven through that
    /// interface's Initialize.
    /// </summary>
    public interface IAnalysisTimeRegionCalculationModeSettingUpdater
    {
        System.Threading.Tasks.Task InitializeAsync(CancellationToken cancellationToken = default);
    }

    public interface IDistanceDomainChannelAnalysisSettingUpdater : IAnalysisSettingUpdater
    {
    }

    public interface IDomainModeAnalysisSettingUpdater : IAnalysisSettingUpdater
    {
    }

    public interface IUnitSchemeAnalysisSettingUpdater : IAnalysisSettingUpdater
    {
    }
}
