/*
 * Chooses which performance timers to show for the current unit scheme and tracks the playback
 * cursor time they are drawn against. The constructor builds two fixed lists of four timers, one
 * metric and one imperial, each timer paired with the setting that enables it. CurrentOverlays is
 * rebuilt from the list that matches the scheme, keeping only the enabled entries. Connect
 * connects every timer in both lists. When the context is a playback context, it also adds a
 * custom speed-range timer to each list from the outing's start and end properties, and follows
 * the cursor. Scheme changes arrive through UpdateUnit, which moves the setting listeners to the
 * active list.
 */
#nullable enable

using GalriRa.DataAccess.Documents;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public class PerformanceTimersOverlay : UnitSchemeAwareOverlay, IPerformanceTimersOverlay
    {
        #region Constants

        /// <summary>
        /// Step, in display units, that SnapToNearest rounds custom timer bounds to; with 5, a
        /// bound of 97.2 becomes 95.
        /// </summary>
        private const int s_startEndValueResolution = 5;

        /// <summary>
        /// ConvertVelocity converts from this unit, so the custom timer outing properties are
        /// treated as values in it.
        /// </summary>
        private static readonly UnitTag s_rawVelocityUnit = UnitTags.VelocitySI;
        private static readonly UnitTag s_metricUnit = UnitTags.Kph;
        private static readonly UnitTag s_imperialUnit = UnitTags.Mph;

        #endregion

        #region Fields

        /// <summary>
        /// Each list holds the four fixed entries from the constructor plus at most one custom
        /// entry, because ReinitializeAgnosticOverlays removes the previous custom entry before
        /// adding a new one.
        /// </summary>
        private List<(INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay)> m_metricOverlays;
        private List<(INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay)> m_imperialOverlays;

        private readonly PerformanceTimerOverlayFactory m_performanceTimerOverlayFactory;
        private readonly IOspreyOverlaysSettings m_ospreyOverlaysSettings;
        private readonly IUnitsDatabaseService m_unitsDatabaseService;
        /// <summary>
        /// Passed to every timer the factory creates, so the child timers read the same data source
        /// as this overlay.
        /// </summary>
        private readonly bool m_readDatum;

        /// <summary>
        /// Any value other than Metric selects the imperial list, both in
        /// SubscribeToSettingsChanges and in UpdateCurrentOverlays.
        /// </summary>
        private UnitSchemeTag m_currentUnitSchemeTag;

        #endregion

        #region Construction

        public PerformanceTimersOverlay(
            IOspreyOverlaysSettings ospreyOverlaysSettings,
            PerformanceTimerOverlayFactory performanceTimerOverlayFactory,
            [ValidatedNotNull] IUnitsDatabaseService unitsDatabaseService,
            [ValidatedNotNull] IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
            bool readDatum
        )
            : base(overlaysUnitSchemeProvider, OverlayTags.PerformanceTimers, readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
        {
            m_ospreyOverlaysSettings = ospreyOverlaysSettings.ThrowIfNull(nameof(ospreyOverlaysSettings));
            m_performanceTimerOverlayFactory = performanceTimerOverlayFactory.ThrowIfNull(nameof(performanceTimerOverlayFactory));
            m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
            m_readDatum = readDatum;

            // Both lists must exist before UpdateCurrentOverlays reads one of them. No setting
            // listeners are attached here; that happens in UpdateUnit and, for custom entries, in
            // ReinitializeAgnosticOverlays.
            InitializeMetricOverlayList();
            InitializeImperialOverlayList();

            m_currentUnitSchemeTag = overlaysUnitSchemeProvider.UnitSchemeTag.Value;
            UpdateCurrentOverlays();
        }

        #endregion

        #region Properties

        /// <inheritdoc/>
        public bool ClearCanvasOnRender { get; set; } = true;

        /// <inheritdoc/>
        public TimeSpan CurrentTime { get; private set; }

        /// <inheritdoc/>
        public IList<IPerformanceTimerOverlay> CurrentOverlays { get; private set; }

        #endregion

        #region Methods

        protected override bool UpdateUnit(UnitSchemeTag unitSchemeTag)
        {
            // The tag is stored first because SubscribeToSettingsChanges and UpdateCurrentOverlays
            // both choose their list from it. Always returns true.
            m_currentUnitSchemeTag = unitSchemeTag;

            SubscribeToSettingsChanges();
            UpdateCurrentOverlays();

            return true;
        }

        private void SubscribeToSettingsChanges()
        {
            if (m_currentUnitSchemeTag == UnitSchemeTags.Metric)
            {
                ToggleSettingListeners(m_metricOverlays, m_imperialOverlays);
                return;
            }
            ToggleSettingListeners(m_imperialOverlays, m_metricOverlays);
        }

        private void ToggleSettingListeners(List<(INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay)> subscribe, List<(INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay)> unsubscribe)
        {
            // Detaching before attaching means a scheme switch leaves the inactive list without
            // the handler; removing a handler that was never attached does nothing.
            unsubscribe.ForEach(item => item.EnabledSetting.ValueChanged -= AppSetting_ValueChanged);
            subscribe.ForEach(item => item.EnabledSetting.ValueChanged += AppSetting_ValueChanged);
        }

        /// <summary>
        /// Builds a new list on each call, in list order, holding only entries whose setting is
        /// true; the list is empty when none are enabled.
        /// </summary>
        private void UpdateCurrentOverlays() => CurrentOverlays = (m_currentUnitSchemeTag == UnitSchemeTags.Metric ? m_metricOverlays : m_imperialOverlays).Where(item => item.EnabledSetting.Value).Select(item => item.Overlay).ToList();

        private void AppSetting_ValueChanged(object sender, ValueChangedEventArgs<bool> e)
        {
            // Recomputes the visible timers and signals an update whenever a watched enabled
            // setting changes.
            UpdateCurrentOverlays();
            OnUpdated(null!);
        }

        public override void Connect(IOverlayDataProviderRepository providerRepository)
        {
            // Timers of both schemes are connected, not only the visible ones, so a scheme switch
            // needs no reconnect.
            foreach (var (EnabledSetting, Overlay) in m_imperialOverlays)
                Overlay.Connect(providerRepository);
            foreach (var (EnabledSetting, Overlay) in m_metricOverlays)
                Overlay.Connect(providerRepository);

            base.Connect(providerRepository);
            // Context is checked after base.Connect. Without a playback context no custom timer is
            // built and the cursor is not followed.
            if (Context is IOverlayPlaybackContext playbackContext)
            {
                ReinitializeAgnosticOverlays(providerRepository);
                // Runs after the custom entries are added so an enabled custom timer shows at
                // once; SetCurrentTime then takes the cursor position present at connect time.
                UpdateCurrentOverlays();
                SetCurrentTime(Context!.Cursor.Value);
                playbackContext.Cursor.ValueChanged += OverlayPlaybackContext_Cursor_ValueChanged;
            }
        }

        public override void Disconnect()
        {
            foreach (var (EnabledSetting, Overlay) in m_imperialOverlays)
                Overlay.Disconnect();
            foreach (var (EnabledSetting, Overlay) in m_metricOverlays)
                Overlay.Disconnect();

            // Removes the cursor handler added in Connect, before base.Disconnect runs.
            if (Context is IOverlayPlaybackContext playbackContext)
                playbackContext.Cursor.ValueChanged -= OverlayPlaybackContext_Cursor_ValueChanged;
            base.Disconnect();
        }

        private void OverlayPlaybackContext_Cursor_ValueChanged(object sender, ValueChangedEventArgs<TimeSpan> e) => SetCurrentTime(e.NewValue);

        private void SetCurrentTime(TimeSpan cursorPosition)
        {
            // An update is raised only when there is a context and the position has changed, so a
            // repeated cursor value produces no event.
            if (Context is not null && cursorPosition != CurrentTime)
            {
                CurrentTime = cursorPosition;

                OnUpdated(EventArgs.Empty);
            }
        }
        private void InitializeMetricOverlayList()
        {
            // Each entry pairs an enabled setting with a timer built from its tag, its start and
            // end event names, its start and end values, its unit and the data source flag.
            var item1 = (m_ospreyOverlaysSettings.TimingOverlay0To96kph,
                       m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimer0To96Kph, "com.qualefen.event.performance.0-96kph.start",
                           "com.qualefen.event.performance.0-96kph.end", 0, 96, s_metricUnit, m_readDatum));

            var item2 = (m_ospreyOverlaysSettings.TimingOverlay0To160kph,
                m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimer0To160Kph, "com.qualefen.event.performance.0-160kph.start",
                    "com.qualefen.event.performance.0-160kph.end", 0, 160, s_metricUnit, m_readDatum));

            // Uses the same bounds as the 0-160 entry and differs from it only by tag and event
            // names.
            var item3 = (m_ospreyOverlaysSettings.TimingOverlay0To160To0kph,
                m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimer0To160To0Kph, "com.qualefen.event.performance.0-160-0kph.start",
                    "com.qualefen.event.performance.0-160-0kph.end", 0, 160, s_metricUnit, m_readDatum));

            var item4 = (m_ospreyOverlaysSettings.TimingOverlayTo402m,
                m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimerStanding402Metres, "com.qualefen.event.performance.standing402m.start",
                    "com.qualefen.event.performance.standing402m.end", 0, 402, s_metricUnit, m_readDatum));


            m_metricOverlays = new List<(INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay)>
            {
                item1,
                item2,
                item3,
                item4
            };

        }

        private void InitializeImperialOverlayList()
        {
            // Mirrors the metric list in mph, in the same order, each entry with its own setting.
            var item1 = (m_ospreyOverlaysSettings.TimingOverlay0To60mph,
                m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimer0To60Mph, "com.qualefen.event.performance.0-60mph.start",
                    "com.qualefen.event.performance.0-60mph.end", 0, 60, s_imperialUnit, m_readDatum));

            var item2 = (m_ospreyOverlaysSettings.TimingOverlay0To100mph,
                m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimer0To100Mph, "com.qualefen.event.performance.0-100mph.start",
                    "com.qualefen.event.performance.0-100mph.end", 0, 100, s_imperialUnit, m_readDatum));

            var item3 = (m_ospreyOverlaysSettings.TimingOverlay0To100To0mph,
                m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimer0To100To0Mph, "com.qualefen.event.performance.0-100-0mph.start",
                    "com.qualefen.event.performance.0-100-0mph.end", 0, 100, s_imperialUnit, m_readDatum));

            var item4 = (m_ospreyOverlaysSettings.TimingOverlayQuarterMile,
                m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimerStandingQuarterMile, "com.qualefen.event.performance.standingquartermi.start",
                    "com.qualefen.event.performance.standingquartermi.end", 0, 0.25, s_imperialUnit, m_readDatum));


            m_imperialOverlays = new List<(INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay)>
            {
                item1,
                item2,
                item3,
                item4
            };

        }
        private void ReinitializeAgnosticOverlays(IOverlayDataProviderRepository providerRepository)
        {
            // Removes any custom entries from an earlier Connect and detaches their handlers, so
            // repeated connects do not add duplicates.
            RemoveXToXOverlay(m_metricOverlays);
            RemoveXToXOverlay(m_imperialOverlays);
            int customStart = 0, customEnd = 0;

            // A property that exists but is not a ushort leaves its bound at 0 while still
            // counting as present.
            bool hasTimerStart = OutingPropertiesHelper.TryGetOutingProperty(Context, "com.qualefen.outingproperty.overlay.custom.timer.speed.startsat", out IOutingProperty? timerStart);
            if (hasTimerStart)
                if (timerStart!.BoxedValue is ushort)
                    customStart = (ushort)timerStart.BoxedValue;

            bool hasTimerEnd = OutingPropertiesHelper.TryGetOutingProperty(Context, "com.qualefen.outingproperty.overlay.custom.timer.speed.endsat", out IOutingProperty? timerEnd);
            if (hasTimerEnd)
                if (timerEnd!.BoxedValue is ushort)
                    customEnd = (ushort)timerEnd.BoxedValue;
            // The custom timer is built only when both properties exist. Each bound is converted
            // to the list's unit and then snapped; with a standard conversion, a start of 27 gives
            // 97.2 kph, and 97.2/5 = 19.44, which rounds to 19, giving 95.
            if (hasTimerStart && hasTimerEnd)
            {
                (INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay) metric = (m_ospreyOverlaysSettings.TimingOverlayCustom,
                   m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimerVelocityXToX, "com.qualefen.event.performance.customtimer.start",
                       "com.qualefen.event.performance.customtimer.end", SnapToNearest(s_startEndValueResolution, ConvertVelocity(customStart, s_metricUnit)), SnapToNearest(s_startEndValueResolution, ConvertVelocity(customEnd, s_metricUnit)), s_metricUnit, m_readDatum));

                (INotifiableValue<bool> EnabledSetting, IPerformanceTimerOverlay Overlay) imperial = (m_ospreyOverlaysSettings.TimingOverlayCustom,
                    m_performanceTimerOverlayFactory(OverlayTags.PerformanceTimerVelocityXToX, "com.qualefen.event.performance.customtimer.start",
                        "com.qualefen.event.performance.customtimer.end", SnapToNearest(s_startEndValueResolution, ConvertVelocity(customStart, s_imperialUnit)), SnapToNearest(s_startEndValueResolution, ConvertVelocity(customEnd, s_imperialUnit)), s_imperialUnit, m_readDatum));

                // These listeners are attached directly, whatever the current scheme, and both
                // entries share TimingOverlayCustom.
                metric.EnabledSetting.ValueChanged += AppSetting_ValueChanged;
                imperial.EnabledSetting.ValueChanged += AppSetting_ValueChanged;

                m_metricOverlays.Add(metric);
                m_imperialOverlays.Add(imperial);

                // Connected here because these timers did not exist yet when Connect looped over
                // the lists.
                metric.Overlay.Connect(providerRepository);
                imperial.Overlay.Connect(providerRepository);
            }
        }
        
        internal double ConvertVelocity(double rawVelocity, UnitTag unit)
        {
            // NaN is returned unchanged, without calling the units service.
            if (!double.IsNaN(rawVelocity))
                return m_unitsDatabaseService.Convert(rawVelocity, s_rawVelocityUnit, unit);

            return rawVelocity;
        }

        /// <summary>
        /// Math.Round rounds half to even by default: 62.5 gives 12.5 steps, which rounds to 12, so
        /// 60, while 67.5 gives 13.5, which rounds to 14, so 70.
        /// </summary>
        private static double SnapToNearest(double resolution, double value) => System.Math.Round(value / resolution) * resolution;
        #endregion
        private void RemoveXToXOverlay(List<(INotifiableValue<bool> enabledSetting, IPerformanceTimerOverlay overlay)> overlays)
        {
            // FirstOrDefault on a list of value tuples yields a tuple of nulls when nothing
            // matches, which the null check below detects; only the first match is removed.
            var overlay = overlays.FirstOrDefault(x => x.overlay.Tag == OverlayTags.PerformanceTimerVelocityXToX);
            if (overlay.overlay is not null)
            {
                overlays.Remove(overlay);
                overlay.enabledSetting.ValueChanged -= AppSetting_ValueChanged;
            }
        }
    }
}
