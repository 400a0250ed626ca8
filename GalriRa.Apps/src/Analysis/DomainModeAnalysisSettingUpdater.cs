/*
 * Turns the boolean AnalysisDomainModeIsDistance app setting into a DomainType for the analysis,
 * reusing AnalysisSettingUpdater for the first write, change tracking and serialised updates.
 */
using System;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.AnalysisEngine;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.Apps.Analysis
{
    public class DomainModeAnalysisSettingUpdater : AnalysisSettingUpdater<bool, DomainType>, IDomainModeAnalysisSettingUpdater
    {
        public DomainModeAnalysisSettingUpdater(Lazy<IAppSettingsService> appSettingsService, INotifiableValue<DomainType> analysisSetting, ISemaphoreSlim semaphore, ICancellationSynchronizer cancellationSynchronizer, IInterlocked interlocked)
            : base(new Lazy<IAppSetting<bool>>(() => appSettingsService.Value.GetBool("AnalysisDomainModeIsDistance")), analysisSetting, semaphore, cancellationSynchronizer, interlocked)
        {
        }

        /// <summary>
        /// Covering both bool cases keeps the switch expression exhaustive, so no fallback arm is
        /// needed.
        /// </summary>
        protected override DomainType Create(bool appSettingValue) => appSettingValue switch
        {
            false => DomainType.Time,
            true => DomainType.Distance,
        };
    }
}
