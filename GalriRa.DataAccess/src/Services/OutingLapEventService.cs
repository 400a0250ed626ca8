/*
 * Turns beacon timestamps into two event groups, lap starts and lap ends, for one outing type. The
 * constructor indexes the supplied calculators by OutingTypeTag. GenerateFromBeaconTimestamps
 * looks one up and lets it split the timestamps into (start, end) pairs, then creates an
 * information record for each kept start and each completed end, all sharing one algorithm event
 * source. Group names and messages are formatted from the calculator's noun with the current
 * culture, and an unknown tag yields (null, null).
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Services.LapEvents;
using GalriRa.Tags.Overlays;

namespace GalriRa.DataAccess.Services
{
  public class OutingLapEventService : IOutingLapEventService
  {
    /// <summary>
    /// Tag of the event source shared by every record created in one call.
    /// </summary>
    private const string s_eventSourceTag = "com.qualefen.eventsource.pdroutinglapeventupdater";

    /// <summary>
    /// One tick: a pair whose end is at most one tick after its start produces no records.
    /// </summary>
    private static readonly TimeSpan s_timeEpsilon = TimeSpan.FromTicks(1);

    private readonly EventGroupFactory m_eventGroupFactory;
    private readonly EventRecordFactory m_eventRecordFactory;
    private readonly EventSourceFactory m_eventSourceFactory;
    /// <summary>
    /// Holds one calculator per tag; when two share a tag, the one enumerated later replaces the
    /// earlier one.
    /// </summary>
    private readonly Dictionary<OutingTypeTag, ILapEventCalculator> m_calculators;

    /// <summary>
    /// Initializes a new instance of the <see cref="OutingLapEventService" /> class.
    /// </summary>
    /// <param name="calculators">The lap event calculators (distinguished by its <see cref="ILapEventCalculator.OutingTypeTag" />.</param>
    /// <param name="eventGroupFactory">The factory to use to create event groups for track positions.</param>
    /// <param name="eventRecordFactory">The factory to use to create event records for track positions.</param>
    /// <param name="eventSourceFactory">The factory to use to create event sources for track positions.</param>
    /// <exception cref="System.ArgumentNullException">
    /// <para><c>calculators</c></para>
    /// <para>
    ///   <c>eventGroupFactory</c>
    /// </para>
    /// <para>
    ///   <c>eventRecordFactory</c>
    /// </para>
    /// <para>
    ///   <c>eventSourceFactory</c> is <c>null</c>.
    /// </para>
    /// </exception>
    /// <exception cref="System.ArgumentException">calculators elements must be non-<c>null</c></exception>
    public OutingLapEventService(
        IEnumerable<ILapEventCalculator> calculators,
        EventGroupFactory eventGroupFactory,
        EventRecordFactory eventRecordFactory,
        EventSourceFactory eventSourceFactory)
    {
      m_eventGroupFactory = eventGroupFactory ?? throw new ArgumentNullException(nameof(eventGroupFactory));
      m_eventRecordFactory = eventRecordFactory ?? throw new ArgumentNullException(nameof(eventRecordFactory));
      m_eventSourceFactory = eventSourceFactory ?? throw new ArgumentNullException(nameof(eventSourceFactory));
      m_calculators = new Dictionary<OutingTypeTag, ILapEventCalculator>();
      // A null calculators sequence is rejected only after the three factories have been checked;
      // a null element stops construction with ArgumentException.
      foreach (ILapEventCalculator calculatorElement in calculators ?? throw new ArgumentNullException(nameof(calculators)))
      {
        if (calculatorElement == null)
        {
          throw new ArgumentException("calculators elements must be non-null.");
        }

        m_calculators[calculatorElement.OutingTypeTag] = calculatorElement;
      }
    }

    /// <inheritdoc/>
    [Obsolete("Use OutingTypeTag instead.")]
    public (IEventGroup lapStarts, IEventGroup lapEnds) GenerateFromBeaconTimestamps(OutingTrackType trackType, IReadOnlyList<TimeSpan> beaconTimestamps)
      => GenerateFromBeaconTimestamps(InternalDocuments.Translators.OutingTranslator.FromOutingTrackType(trackType), beaconTimestamps);

    /// <inheritdoc/>
    public (IEventGroup lapStarts, IEventGroup lapEnds) GenerateFromBeaconTimestamps(OutingTypeTag outingTypeTag, IReadOnlyList<TimeSpan> beaconTimestamps)
    {
      // Checked before the tag lookup, so a null list throws even for a tag with no calculator.
      if (beaconTimestamps == null)
      {
        throw new ArgumentNullException(nameof(beaconTimestamps));
      }

      IEventGroup lapStarts = null;
      IEventGroup lapEnds = null;
      // Without a calculator for the tag, both groups stay null and no event source or records are
      // created.
      if (m_calculators.TryGetValue(outingTypeTag, out ILapEventCalculator calculator))
      {
        CultureInfo culture = CultureInfo.CurrentCulture;
        var noun = calculator.Noun;
        var startRecords = new List<IEventRecord>();
        var endRecords = new List<IEventRecord>();
        IEventSource eventSource = m_eventSourceFactory(s_eventSourceTag, 0, EventSourceType.Algorithm);
        foreach ((TimeSpan start, TimeSpan end) in calculator.Calculate(beaconTimestamps))
        {
          var currentStart = start;
          var currentEnd = end;
          // Subtracting from the end does not overflow when end is TimeSpan.MaxValue. Example:
          // start 10 s and end 10 s plus one tick give 10 s, 10 s < 10 s is false, and the pair is
          // skipped.
          TimeSpan timeEpsilon = currentEnd - s_timeEpsilon;
          if (currentStart < timeEpsilon)
          {
            // An end of TimeSpan.MaxValue marks a lap that has a start and no end; it gets a start
            // record with an unnumbered message and no end record.
            bool isUncmpleted = currentEnd == TimeSpan.MaxValue;
            string startMessage;
            string endMessage;
            if (isUncmpleted)
            {
              startMessage = string.Format(culture, Resources.OutingLapEventService_UncompletedStartMessageFormat, noun);
              endMessage = null;
            }
            else
            {
              // Lap numbers start at 1 and count only completed laps that were kept, so skipped
              // pairs and the open lap take no number; after two kept laps, the next completed one
              // is lap 3.
              int lapCount = endRecords.Count + 1;
              startMessage = string.Format(culture, Resources.OutingLapEventService_StartMessageFormat, noun, lapCount);
              endMessage = string.Format(culture, Resources.OutingLapEventService_EndMessageFormat, noun, lapCount);
            }

            startRecords.Add(m_eventRecordFactory(eventSource, EventSeverity.Information, currentStart, 0, startMessage, null, null));
            if (!isUncmpleted)
            {
              endRecords.Add(m_eventRecordFactory(eventSource, EventSeverity.Information, currentEnd, 0, endMessage, null, null));
            }
          }
        }

        // Upper-cases only the first character of the noun with the current culture; the noun has
        // to be non-empty because noun[0] is read even when no records were made.
        var nounCapitalised = $"{char.ToUpper(noun[0], culture)}{noun.Substring(1)}";
        var lapStartsName = string.Format(culture, Resources.OutingLapEventService_StartGroupNameFormat, nounCapitalised);
        var lapEndsName = string.Format(culture, Resources.OutingLapEventService_EndGroupNameFormat, nounCapitalised);
        // Both groups are created even when their record lists are empty.
        lapStarts = m_eventGroupFactory("com.qualefen.event.lap.start", 0, lapStartsName, startRecords);
        lapEnds = m_eventGroupFactory("com.qualefen.event.lap.end", 0, lapEndsName, endRecords);
      }

      return (lapStarts, lapEnds);
    }
  }
}
