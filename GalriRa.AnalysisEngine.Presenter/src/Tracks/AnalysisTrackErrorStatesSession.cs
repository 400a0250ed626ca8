/*
 * Works out which of the primary and datum outings have track problems and publishes the result as
 * a notifiable snapshot of both outings plus error flags. Each public method takes the lock, reads
 * the current snapshot for any side it keeps, rebuilds the flags and publishes a new snapshot
 * through the factory. Flags are computed only in track calculation mode; in other modes the
 * outings are still stored but the flags become None. Primary and datum flags are kept apart,
 * while TrackMismatch depends on both and is recomputed whenever either side changes.
 */
using System;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace GalriRa.AnalysisEngine.Presenter.Tracks
{
    public class AnalysisTrackErrorStatesSession : IAnalysisTrackErrorStatesSession
    {
        /// <summary>
        /// Holds the latest snapshot. It is replaced whole rather than changed, and every read of
        /// it for a partial update happens under m_lock.
        /// </summary>
        private readonly INotifiableValue<IAnalysisOutingsTrackErrorStates> m_outingsTrackErrorStates;
        private readonly AnalysisOutingsTrackErrorStatesFactory m_analysisOutingsTrackErrorStatesFactory;
        private readonly ILogger m_logger;
        /// <summary>
        /// Serialises the read, compute and publish steps, so a primary update and a datum update
        /// running together cannot each overwrite the other's side.
        /// </summary>
        private readonly object m_lock = new();

        public AnalysisTrackErrorStatesSession(INotifiableValueFactory notifiableValueFactory, AnalysisOutingsTrackErrorStatesFactory analysisOutingsTrackErrorStatesFactory,
            ILogger logger)
        {
            m_analysisOutingsTrackErrorStatesFactory = analysisOutingsTrackErrorStatesFactory.ThrowIfNull(nameof(analysisOutingsTrackErrorStatesFactory));
            // Seeds the value with an empty snapshot, so Value is never null and the partial
            // updates can read its outings and flags from the first call.
            m_outingsTrackErrorStates = notifiableValueFactory.ThrowIfNull(nameof(notifiableValueFactory))
                .Create(analysisOutingsTrackErrorStatesFactory(null, null, AnalysisTrackErrorStates.None));
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        public IReadOnlyNotifiableValue<IAnalysisOutingsTrackErrorStates> OutingsTrackErrorStates { get => m_outingsTrackErrorStates; }

        public void Update(IOuting? primaryOuting, IOuting? datumOuting, IOutingDataProvider? primaryOutingDataProvider, IOutingDataProvider? datumOutingDataProvider, bool failedToFindPrimaryTrack,
            bool failedToFindDatumTrack, AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode)
        {
            lock (m_lock)
            {
                var trackStates = AnalysisTrackErrorStates.None;

                // Outside track mode the flags stay None, but the given outings are still
                // published below.
                if (analysisTimeRegionCalculationMode == AnalysisTimeRegionCalculationMode.Track)
                {
                    var hasPrimaryOuting = primaryOuting is not null;
                    var hasDatumOuting = datumOuting is not null;

                    if (hasPrimaryOuting)
                        DeterminePrimaryStates(failedToFindPrimaryTrack, primaryOutingDataProvider, ref trackStates);

                    if (hasDatumOuting)
                        DetermineDatumStates(failedToFindDatumTrack, datumOutingDataProvider, ref trackStates);

                    // TrackMismatch needs both outings; with only one present it cannot be set.
                    if (hasPrimaryOuting && hasDatumOuting)
                        DetermineTrackMistmatch(primaryOuting!, datumOuting!, ref trackStates);
                }

                UpdateTrackErrorStates(primaryOuting, datumOuting, trackStates);
            }
        }

        /// <summary>
        /// Replaces only the primary side; the datum outing and the datum flags come from the
        /// current snapshot.
        /// </summary>
        public void UpdatePrimaryStates(IOuting outing, IOutingDataProvider? outingDataProvider, bool failedToFindPrimaryTrack, AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode)
        {
            if (outing is null)
                throw new ArgumentNullException(nameof(outing));

            lock (m_lock)
            {
                var trackStates = AnalysisTrackErrorStates.None;

                var datumOuting = m_outingsTrackErrorStates.Value.DatumOuting;
                var primaryOuting = outing;

                // Outside track mode every flag is dropped to None, datum flags included.
                if (analysisTimeRegionCalculationMode == AnalysisTimeRegionCalculationMode.Track)
                {
                    // Example: the current flags are DatumTrackNotFound | TrackMismatch, and
                    // clearing leaves DatumTrackNotFound. If the new primary has the datum's
                    // TrackId and no failures, the result stays DatumTrackNotFound.
                    trackStates = ClearPrimaryStates(m_outingsTrackErrorStates.Value.TrackErrorStates);
                    DeterminePrimaryStates(failedToFindPrimaryTrack, outingDataProvider, ref trackStates);

                    if (datumOuting is not null)
                        DetermineTrackMistmatch(primaryOuting!, datumOuting, ref trackStates);
                }

                UpdateTrackErrorStates(primaryOuting, datumOuting, trackStates);
            }
        }

        /// <summary>
        /// Datum-side counterpart of UpdatePrimaryStates; the primary outing and the primary flags
        /// are kept from the snapshot.
        /// </summary>
        public void UpdateDatumStates(IOuting outing, IOutingDataProvider? outingDataProvider, bool failedToFindDatumTrack, AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode)
        {
            if (outing is null)
                throw new ArgumentNullException(nameof(outing));

            lock (m_lock)
            {
                var trackStates = AnalysisTrackErrorStates.None;

                var datumOuting = outing;
                var primaryOuting = m_outingsTrackErrorStates.Value.PrimaryOuting;

                if (analysisTimeRegionCalculationMode == AnalysisTimeRegionCalculationMode.Track)
                {
                    trackStates = ClearDatumStates(m_outingsTrackErrorStates.Value.TrackErrorStates);
                    DetermineDatumStates(failedToFindDatumTrack, outingDataProvider, ref trackStates);

                    if (primaryOuting is not null)
                        DetermineTrackMistmatch(primaryOuting, datumOuting!, ref trackStates);
                }

                UpdateTrackErrorStates(primaryOuting, datumOuting, trackStates);
            }
        }

        /// <summary>
        /// Drops the primary outing and its flags, plus TrackMismatch, while keeping the datum
        /// outing and the datum flags. No mode check is made here.
        /// </summary>
        public void ClearPrimaryStates()
        {
            lock (m_lock)
            {
                var outingsTrackErrorStates = m_outingsTrackErrorStates.Value;

                var analysisTrackErrorStates = ClearPrimaryStates(outingsTrackErrorStates.TrackErrorStates);
                var datumOuting = outingsTrackErrorStates.DatumOuting;

                UpdateTrackErrorStates(null, datumOuting, analysisTrackErrorStates);
            }
        }

        public void ClearDatumStates()
        {
            lock (m_lock)
            {
                var outingsTrackErrorStates = m_outingsTrackErrorStates.Value;

                var analysisTrackStates = ClearDatumStates(outingsTrackErrorStates.TrackErrorStates);
                var primaryOuting = outingsTrackErrorStates.PrimaryOuting;

                UpdateTrackErrorStates(primaryOuting, null, analysisTrackStates);
            }
        }

        public void ClearStates()
        {
            lock (m_lock)
            {
                UpdateTrackErrorStates(null, null, AnalysisTrackErrorStates.None);
            }
        }

        private void UpdateTrackErrorStates(IOuting? primaryOuting, IOuting? datumOuting, AnalysisTrackErrorStates errorStates)
        {
            m_logger.Log(LogSeverity.Debug, $"Track Error States: {errorStates}", nameof(UpdateTrackErrorStates));
            // Each call publishes a new snapshot object built by the factory, even when the flags
            // are unchanged.
            m_outingsTrackErrorStates.Value = m_analysisOutingsTrackErrorStatesFactory.Invoke(primaryOuting, datumOuting, errorStates);
        }

        private static AnalysisTrackErrorStates ClearPrimaryStates(AnalysisTrackErrorStates trackStates)
        {
            // The None check only skips work, because clearing bits from None also gives None.
            if (trackStates is not AnalysisTrackErrorStates.None)
            {
                trackStates &= ~AnalysisTrackErrorStates.PrimaryTrackNotFound;
                trackStates &= ~AnalysisTrackErrorStates.FailedToApplyPrimaryTrack;
                trackStates &= ~AnalysisTrackErrorStates.TrackMismatch;
            }

            return trackStates;
        }

        private static AnalysisTrackErrorStates ClearDatumStates(AnalysisTrackErrorStates trackStates)
        {
            if (trackStates is not AnalysisTrackErrorStates.None)
            {
                trackStates &= ~AnalysisTrackErrorStates.DatumTrackNotFound;
                trackStates &= ~AnalysisTrackErrorStates.FailedToApplyDatumTrack;
                trackStates &= ~AnalysisTrackErrorStates.TrackMismatch;
            }

            return trackStates;
        }

        private static void DeterminePrimaryStates(bool failedToFindPrimaryTrack, IOutingDataProvider? outingDataProvider, ref AnalysisTrackErrorStates analysisTrackStates)
        {
            if (failedToFindPrimaryTrack)
                analysisTrackStates |= AnalysisTrackErrorStates.PrimaryTrackNotFound;

            // The flag is added only when a provider is present and reports
            // HasFailedToApplyTrackDefinition; a null provider adds nothing.
            if (outingDataProvider is not null and { HasFailedToApplyTrackDefinition: true })
                analysisTrackStates |= AnalysisTrackErrorStates.FailedToApplyPrimaryTrack;
        }

        private static void DetermineDatumStates(bool failedToFindDatumTrack, IOutingDataProvider? outingDataProvider, ref AnalysisTrackErrorStates analysisTrackStates)
        {
            if (failedToFindDatumTrack)
                analysisTrackStates |= AnalysisTrackErrorStates.DatumTrackNotFound;

            if (outingDataProvider is not null and { HasFailedToApplyTrackDefinition: true })
                analysisTrackStates |= AnalysisTrackErrorStates.FailedToApplyDatumTrack;
        }

        /// <summary>
        /// Adds TrackMismatch when the two TrackId values differ and never removes it, so callers
        /// clear that flag first or start from None.
        /// </summary>
        internal static void DetermineTrackMistmatch(IOuting primaryOuting, IOuting datumOuting, ref AnalysisTrackErrorStates analysisTrackStates)
        {
            if (primaryOuting.TrackId != datumOuting.TrackId)
                analysisTrackStates |= AnalysisTrackErrorStates.TrackMismatch;
        }

    }
}
