using GalriRa.Apps.Services;
using GalriRa.Apps.Tracks;
using GalriRa.AnalysisEngine.Providers;
using Qualefen.Logging;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Defines application settings
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Indicates if the screen should be kept awake while recording video
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = true)]
        public const string KeepScreenAwakeDuringCapture = nameof(KeepScreenAwakeDuringCapture);

        /// <summary>
        /// Records the version of the last run; it has no default, so the first run has no value.
        /// </summary>
        [AppSetting(typeof(string))]
        public const string LastRunVersion = nameof(LastRunVersion);

        /// <summary>
        /// Whether the tracking consent prompt has been shown; false until the user is asked.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false)]
        public const string TrackingConsentRequested = nameof(TrackingConsentRequested);

        /// <summary>
        /// Whether the user agreed to tracking; defaults to false, so nothing is assumed before
        /// consent.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false)]
        public const string TrackingConsentGiven = nameof(TrackingConsentGiven);

        /// <summary>
        /// Chooses between absolute and relative value comparison in analysis; relative by default.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false)]
        public const string AnalysisValueComparisonIsAbsolute = nameof(AnalysisValueComparisonIsAbsolute);

        /// <summary>
        /// Chooses distance rather than time as the analysis domain; time by default.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false)]
        public const string AnalysisDomainModeIsDistance = nameof(AnalysisDomainModeIsDistance);

        /// <summary>
        /// Tag representing the last selected <see cref="AnalysisEngine.Providers.Channel.Schema.ChannelAttributeTag"/>
        /// </summary>
        /// <remarks>See also <see cref="AnalysisEngine.Providers.Channel.Schema.ChannelAttributeTag.UnitSchemeTag"/></remarks>
        [AppSetting(typeof(string))]
        public const string AnalysisUnitSchemeTag = nameof(AnalysisUnitSchemeTag);

        /// <summary>
        /// The key is the name of the enum type, so renaming that enum changes the stored key and
        /// orphans saved values.
        /// </summary>
        [AppSetting(typeof(AnalysisTimeRegionCalculationMode))]
        public const string AnalysisTimeRegionCalculationMode = nameof(AnalysisEngine.Providers.AnalysisTimeRegionCalculationMode);

        /// <summary>
        /// Return true if the obsolete experimental features should be included in the
        /// feedback form.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false)]
        public const string IsObsolete = nameof(IsObsolete);

        /// <summary>
        /// Return true if the experimental features should be included in the
        /// feedback form.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false)]
        public const string IsDiscontinued = nameof(IsDiscontinued);

        /// <summary>
        /// The channel tag used for the distance domain, given "Distance" as its second attribute
        /// argument rather than through DefaultValue.
        /// </summary>
        [AppSetting(typeof(string), "Distance")]
        public const string DistanceDomainChannelTag = nameof(DistanceDomainChannelTag);

        /// <summary>
        /// Defines the logging severity inclusion
        /// </summary>
        [AppSetting(typeof(LogSeverity), DefaultValue = LogSeverity.Information)]
        public const string MaximumLogLevel = nameof(MaximumLogLevel);

        /// <summary>
        /// When true, exporting tracks defaults to the Pdr1 format; false by default.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false)]
        public const string TrackExportForPdrDefaultsToPdr1 = nameof(TrackExportForPdrDefaultsToPdr1);

        /// <summary>
        /// Defines the how <see cref="ITracksFeed"/> sorts tracks
        /// </summary>
        [AppSetting(typeof(TrackSortingMode), DefaultValue = TrackSortingMode.Alphabetical)]
        public const string TracksFeedSortingMode = nameof(TracksFeedSortingMode);

        /// <summary>
        /// Defines the order in which tracks are displayed for track selection
        /// </summary>
        [AppSetting(typeof(TrackSortingMode), DefaultValue = TrackSortingMode.ProximityToCurrentOuting)]
        public const string TrackSelectionSortingMode = nameof(TrackSelectionSortingMode);

        /// <summary>
        /// Whether to expose experimental user facing features
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false, Experimental = true)]
        public const string ExperimentalFeatures = nameof(ExperimentalFeatures);

        /// <summary>
        /// Whether to enable primary time region algorithm experimental feature.
        /// </summary>
        [AppSetting(typeof(bool), DefaultValue = false, Experimental = true)]
        public const string ExperimentalTimeRegionCalculationMode = nameof(ExperimentalTimeRegionCalculationMode);
    }
}
