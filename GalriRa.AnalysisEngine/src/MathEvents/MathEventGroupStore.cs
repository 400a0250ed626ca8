/*
 * Detects motion-threshold events from an outing's speed and GPS distance channels, and turns
 * patterns among those events into performance events such as 0-100 kph and standing quarter mile.
 * MotionThreshold cuts the speed event stream into runs that each end at a halt event. For a run
 * that begins with a launch, it measures distance from the launch point and merges the resulting
 * distance events into that run by time. The constructor registers one pattern-matching group per
 * entry in s_performanceDefinitions. Each of these groups merges the event streams of its input
 * groups by time and emits a start and end event around every match.
 */
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.AnalysisEngine.MathEvents.Attributes;
using GalriRa.AnalysisEngine.MathEvents.Config;
using GalriRa.AnalysisEngine.MathInputs.Attributes;
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Events;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Services;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.MathEvents;

/// <summary>
/// Adds the motion-threshold group through its attributed method and the performance groups through
/// PopulatePerformance to the groups handled by the base store.
/// </summary>
public class MathEventGroupStore : BaseMathEventGroupStore, IMathEventGroupStore
{
	/// <summary>
	/// Orders events by time only. Both merges in this class use it.
	/// </summary>
	private static readonly Comparison<IEvent> s_eventComparison = (x,y) => x.Time.CompareTo(y.Time);

	private const string s_motionThresholdEventGroupTag = "com.qualefen.event.motionthreshold";
	private const string s_startSuffixEventTag = ".start";
	private const string s_endSuffixEventTag = ".end";

	/// <summary>
	/// Each entry is a threshold value in its own unit and the tag emitted when the value is
	/// crossed. Units are mixed because the detector factory receives the channel's unit tag
	/// alongside them.
	/// </summary>
	private static IEnumerable<(UnitTag unitTag, double threshold, string eventTag)> s_speedUpThresholds = new (UnitTag, double, string)[]
	{
		(UnitTags.Mph, 60, $"{s_motionThresholdEventGroupTag}.60mphup"),
		(UnitTags.Kph, 100, $"{s_motionThresholdEventGroupTag}.100kphup"),
		(UnitTags.Mph, 100, $"{s_motionThresholdEventGroupTag}.100mphup"),
		(UnitTags.Kph, 200, $"{s_motionThresholdEventGroupTag}.200kphup")
	};

	/// <summary>
	/// Empty, so no down-crossing events are emitted for speed apart from the halt tag passed
	/// separately to the factory.
	/// </summary>
	private static IEnumerable<(UnitTag unitTag, double threshold, string eventTag)> s_speedDownThresholds = Array.Empty<(UnitTag unitTag, double threshold, string eventTag)>();

	/// <summary>
	/// Distance thresholds are crossed by distance travelled since launch, because
	/// DetectAndCreateEventsAsync subtracts the launch value from every sample.
	/// </summary>
	private static IEnumerable<(UnitTag unitTag, double threshold, string eventTag)> s_distanceUpThresholds = new (UnitTag, double, string)[]
	{
		(UnitTags.Metre, 200, $"{s_motionThresholdEventGroupTag}.200m"),
		(UnitTags.Mile, 1d/8, $"{s_motionThresholdEventGroupTag}.eighthmi"),
		(UnitTags.Metre, 400, $"{s_motionThresholdEventGroupTag}.400m"),
		(UnitTags.Mile, 1d/4, $"{s_motionThresholdEventGroupTag}.quartermi")
	};

	/// <summary>
	/// Shares the same empty array as s_speedDownThresholds.
	/// </summary>
	private static IEnumerable<(UnitTag unitTag, double threshold, string eventTag)> s_distanceDownThresholds = s_speedDownThresholds;

	/// <summary>
	/// The sub-group tags listed here are exactly the ten tags this method can emit: launch, halt,
	/// the four speed tags and the four distance tags.
	/// </summary>
	[MathEventGroup(s_motionThresholdEventGroupTag)]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.launch")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.halt")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.60mphup")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.100kphup")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.100mphup")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.200kphup")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.200m")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.eighthmi")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.400m")]
	[MathEventSubGroup($"{s_motionThresholdEventGroupTag}.quartermi")]
	private async Task<IEnumerable<IEvent>> MotionThreshold
		(IOutingDataProvider outing,
		 [Input("Speed")]		IChannelDataProvider speedChannel,
		 [Input("GpsDistance")]	IChannelDataProvider distanceChannel,
		 CancellationToken cancellationToken)
	{
		// Runs are appended lazily with Concat, one per pass of the loop below.
		var results = Enumerable.Empty<IEvent>();

		// Unlike the distance detector, this one also gets a zero threshold in SI velocity units
		// with the launch and halt tags. The run-splitting loop depends on those tags.
		var speedEventsDetector = m_thresholdDetectorFactory.Invoke(speedChannel.UnitTag, s_speedUpThresholds, s_speedDownThresholds, (UnitTags.VelocitySI, 0), $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.halt");
		var distanceEventsDetector = m_thresholdDetectorFactory.Invoke(distanceChannel.UnitTag, s_distanceUpThresholds, s_distanceDownThresholds);

		// A single enumerator is shared across every pass of the do loop, so each pass resumes
		// where the previous halt left off.
		var speedEventEnumerator = DetectAndCreateEventsAsync(speedEventsDetector, speedChannel.GetData(cancellationToken)).GetAsyncEnumerator(cancellationToken);

		IEvent haltEvent;

		do
		{
			var speedEvents = new List<IEvent>();

			// Collects speed events up to the next halt event. The halt itself is kept apart so it
			// can be appended after the distance events. When the stream runs out, haltEvent is
			// null and the outer loop ends after this pass.
			while (true)
				if (!await speedEventEnumerator.MoveNextAsync().ConfigureAwait(false))
				{
					haltEvent = null;
					break;
				}
				else
					if (speedEventEnumerator.Current.GroupTag == $"{s_motionThresholdEventGroupTag}.halt")
					{
						haltEvent = speedEventEnumerator.Current;
						break;
					}
					else
						speedEvents.Add(speedEventEnumerator.Current);

			// Distance events are only looked for when the run's first event is a launch. A run
			// that begins with a threshold event, for example one recorded already moving, gets
			// speed events only.
			var launchEvent = speedEvents.Count == 0 || speedEvents[0].GroupTag != $"{s_motionThresholdEventGroupTag}.launch" ? null : speedEvents[0];
			IReadOnlyList<IEvent> distanceEvents = null;

			if (launchEvent != null)
			{
				var startTime = launchEvent.Time;
				// A run with no halt is measured up to the end of the outing.
				var endTime = haltEvent?.Time ?? outing.Duration;

				// Distance at launch becomes the zero point. For example, 1500 at launch and a
				// later sample of 1700 give 200, which crosses the 200 m threshold.
				var baseDistanceValue = (await distanceChannel.GetValueAtAsync(startTime, cancellationToken).ConfigureAwait(false)).AsDouble();

				// Without a readable distance at launch, the run keeps only its speed events.
				if (!double.IsNaN(baseDistanceValue))
				{
					var distanceData = distanceChannel.GetImplicitDataInRangeAsync(m_timeRangeFactory.Invoke(startTime, endTime), cancellationToken);
					distanceEvents = await DetectAndCreateEventsAsync(distanceEventsDetector, distanceData, baseDistanceValue).AsReadOnlyListAsync(cancellationToken).ConfigureAwait(false);
				}
			}

			// Speed events come out in time order, then the distance events are merged in by time,
			// and the halt goes last because it ends the run.
			var merged = speedEvents.AsEnumerable();
			if (distanceEvents != null)
				merged = merged.Merge(distanceEvents, s_eventComparison);
			if (haltEvent != null)
				merged = merged.Append(haltEvent);

			results = results.Concat(merged);

			distanceEvents = null;
		}
		while (haltEvent != null);

		return results;
	}

	/// <summary>
	/// Each entry gives the group key, a display name, and the ordered sub-group tags that form the
	/// pattern. The three-tag entries require a halt after the top speed, so they measure a full
	/// run back to a stop.
	/// </summary>
	private static IEnumerable<(string key, string name, string[] patternTags)> s_performanceDefinitions = new (string key, string name, string[] patternTags)[]
	{
		("com.qualefen.event.performance.0-100kph", "0-100 kph", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.100kphup" }),
		("com.qualefen.event.performance.0-200kph", "0-200 kph", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.200kphup" }),
		("com.qualefen.event.performance.0-200-0kph", "0-200-0 kph", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.200kphup", $"{s_motionThresholdEventGroupTag}.halt" }),
		("com.qualefen.event.performance.standing200m", "Standing 200 m", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.200m" }),
		("com.qualefen.event.performance.standing400m", "Standing 400 m", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.400m" }),
		("com.qualefen.event.performance.0-60mph", "0-60 mph", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.60mphup" }),
		("com.qualefen.event.performance.0-100mph", "0-100 mph", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.100mphup" }),
		("com.qualefen.event.performance.0-100-0mph", "0-100-0 mph", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.100mphup", $"{s_motionThresholdEventGroupTag}.halt" }),
		("com.qualefen.event.performance.standingeighthmi", "Standing ⅛ mi", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.eighthmi" }),
		("com.qualefen.event.performance.standingquartermi", "Standing ¼ mi", new []{ $"{s_motionThresholdEventGroupTag}.launch", $"{s_motionThresholdEventGroupTag}.quartermi" })
	};

	private readonly IEventSource m_eventSource;
	private readonly EventRecordFactory m_eventRecordFactory;
	private readonly EventFactory m_eventFactory;
	private readonly TimeRangeFactory m_timeRangeFactory;
	private readonly ThresholdDetectorWithUnitsFactory m_thresholdDetectorFactory;
	private readonly EventPatternFactory m_eventPatternFactory;
	private readonly Lazy<IUnitsDatabaseService> m_unitsDatabaseService;
	private readonly Lazy<IOutingLapEventService> m_outingLapEventService;

	[Obsolete("Instantiate via Autofac")]
    public MathEventGroupStore
		(Lazy<IChannelTagAliaser>								channelTagAliaser, 
		 Lazy<ILogger>											logger, 
		 MathEventsProviderFactory								mathEventsProviderFactory, 
		 ChannelMathInputConfigurationFactory					channelMathInputConfigurationFactory, 
		 EventGroupMathInputConfigurationFactory				eventGroupMathInputConfigurationFactory, 
		 MathEventGroupConfigurationFactory						mathEventGroupConfigurationFactory, 
		 EventSourceFactory										eventSourceFactory, 
		 EventRecordFactory										eventRecordFactory, 
		 EventFactory											eventFactory, 
		 TimeRangeFactory										timeRangeFactory, 
		 ThresholdDetectorWithUnitsFactory						thresholdDetectorFactory, 
		 EventPatternFactory									eventPatternFactory,
		 Lazy<IUnitsDatabaseService>							unitsDatabaseService,
		 Lazy<IOutingLapEventService>							outingLapEventService)
        : base(channelTagAliaser, logger, mathEventsProviderFactory, channelMathInputConfigurationFactory, eventGroupMathInputConfigurationFactory, mathEventGroupConfigurationFactory)
    {
        // The base class arguments are passed on without being checked here.
        m_eventRecordFactory	= eventRecordFactory	?? throw new ArgumentNullException(nameof(eventRecordFactory));
        m_eventFactory			= eventFactory			?? throw new ArgumentNullException(nameof(eventFactory));
        m_timeRangeFactory		= timeRangeFactory		?? throw new ArgumentNullException(nameof(timeRangeFactory));
        m_thresholdDetectorFactory = thresholdDetectorFactory ?? throw new ArgumentNullException(nameof(thresholdDetectorFactory));
        m_eventPatternFactory	= eventPatternFactory	?? throw new ArgumentNullException(nameof(eventPatternFactory));
        m_unitsDatabaseService	= unitsDatabaseService	?? throw new ArgumentNullException(nameof(unitsDatabaseService));
        m_outingLapEventService	= outingLapEventService ?? throw new ArgumentNullException(nameof(outingLapEventService));

        // All events created by this store share this one source.
        m_eventSource = (eventSourceFactory ?? throw new ArgumentNullException(nameof(eventSourceFactory))).Invoke("com.qualefen.eventsource.matheventgroupstore", 0, EventSourceType.Algorithm);

        PopulatePerformance(eventGroupMathInputConfigurationFactory, mathEventGroupConfigurationFactory);
    }

	/// <summary>
	/// Registers one math event group per performance definition, each taking one input per pattern
	/// tag, in pattern order.
	/// </summary>
	private void PopulatePerformance(EventGroupMathInputConfigurationFactory eventGroupMathInputConfigurationFactory, MathEventGroupConfigurationFactory mathEventGroupConfigurationFactory)
	{
		foreach (var definition in s_performanceDefinitions)
		{
			var (key, description, patternTags) = definition;

			// For example, the 0-100 kph key yields
			// "com.qualefen.event.performance.0-100kph.start" and ".end".
			var startTag = $"{key}{s_startSuffixEventTag}";
			var endTag = $"{key}{s_endSuffixEventTag}";

			var inputConfigartions = patternTags.Select(tag => eventGroupMathInputConfigurationFactory(tag)).ToArray();
			// Maps the emitted start and end tags to display text, for example "0-100 kph Start".
			var initialDataDictionary = new Dictionary<string, string> { { startTag, $"{description} Start" }, { endTag, $"{description} End" } };

			// Parameters arrive as objects in the same order as inputConfigartions and are cast to
			// event providers before matching.
			Task<IEnumerable<IEvent>> performanceTask(object[] parameters, CancellationToken cancellationToken)
				=> MatchSequenceAndCreateEventsAsync(patternTags, Array.ConvertAll(parameters, p => (IEventsProvider)p), startTag, endTag, description, cancellationToken);

			Add(key, mathEventGroupConfigurationFactory(inputConfigartions, performanceTask, initialDataDictionary, description));
		}
	}

	/// <summary>
	/// Every event is recorded with Information severity and the store's event source. The fourth
	/// record argument is left at its default.
	/// </summary>
	private IEvent CreateEvent(string groupTag, TimeSpan time, string message = null, IEnumerable<byte> information = null, IEnumerable<byte> data = null)
		=> m_eventFactory(m_eventRecordFactory(m_eventSource, EventSeverity.Information, time, default, message, information, data), groupTag);

	/// <summary>
	/// Offsets each sample by baseValue before detection and wraps each detected crossing as an
	/// event tagged with the crossing's tag at the crossing time.
	/// </summary>
	private IAsyncEnumerable<IEvent> DetectAndCreateEventsAsync(IThresholdDetector detector, IAsyncEnumerable<(TimeSpan time, IMeasurement value)> data, double baseValue = 0)
		=> detector.DetectAsync(data.Select(datum => (datum.time, value: datum.value.AsDouble() - baseValue)))
				   .Select(result => CreateEvent(result.tag, result.time));

	/// <summary>
	/// For each match, the start event takes the time of the match's first event. The end event
	/// takes the time of its last event, at index plus length minus one.
	/// </summary>
	private IEnumerable<IEvent> MatchAndCreateEvents(IEventPattern pattern, IReadOnlyList<IEvent> events, string startTag, string endTag, string noun)
	{
		foreach (var (index, length) in pattern.Matches(events, true))
		{
			yield return CreateEvent(startTag, events[index].Time, $"Start of {noun}");
			yield return CreateEvent(endTag, events[index + length - 1].Time, $"End of {noun}");
		}
	}

	/// <summary>
	/// Builds the pattern from the tags, then merges every provider's events into one time-ordered
	/// list so a pattern can span several groups.
	/// </summary>
	private async Task<IEnumerable<IEvent>> MatchSequenceAndCreateEventsAsync(string[] patternTags, IEventsProvider[] providers, string startTag, string endTag, string noun, CancellationToken cancellationToken)
	{
		var pattern = m_eventPatternFactory(patternTags);

		IEnumerable<IEvent> events = null;
		foreach (var provider in providers)
		{
			// Each provider's events are fully read before merging.
			var newEvents = await provider.GetEventsAsync(cancellationToken).AsReadOnlyListAsync(cancellationToken).ConfigureAwait(false);
			events = events == null ? newEvents : events.Merge(newEvents, s_eventComparison);
		}

		// Matching and event creation are deferred until the returned sequence is enumerated.
		return MatchAndCreateEvents(pattern, events.AsReadOnlyList(), startTag, endTag, noun);
	}
}
