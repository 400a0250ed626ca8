using System.CodeDom.Compiler;

namespace GalriRa.Tags
{
    /// <summary>
    /// Defines a set of event group tags knows to the Qualefen GalriRa parser.
    /// </summary>
    [GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class EventGroupTags
    {
        /// <summary>Represents the start of a lap.</summary>
        public const string LapStart = "com.qualefen.event.lap.start";

        /// <summary>Represents the end of a lap.</summary>
        public const string LapEnd = "com.qualefen.event.lap.end";

        /// <summary>Represents the duration of a custom timer event. The duration will be represented in seconds.</summary>
        public const string PerformanceCustomTimer = "com.qualefen.event.performance.customtimer";

        /// <summary>Represents the start of a custom timer event. The start time will be represented in seconds.</summary>
        public const string PerformanceCustomTimerStart = "com.qualefen.event.performance.customtimer.start";

        /// <summary>Represents the end of a custom timer event.  The end time will be represented in seconds.</summary>
        public const string PerformanceCustomTimerEnd = "com.qualefen.event.performance.customtimer.end";

        /// <summary>Represents the instant of launch. This event is dependent on the standard launch mode.</summary>
        public const string MotionThresholdLaunch = "com.qualefen.event.motionthreshold.launch";

        /// <summary>Represents the instant of halt. This event is dependent on the standard halt mode.</summary>
        public const string MotionThresholdHalt = "com.qualefen.event.motionthreshold.halt";

        /// <summary>Represents the instant when a vehicle crosses the 60 mph threshold.</summary>
        public const string MotionThreshold60MphUp = "com.qualefen.event.motionthreshold.60mphup";

        /// <summary>Represents the instant when a vehicle crosses the 100 kph threshold.</summary>
        public const string MotionThreshold100KphUp = "com.qualefen.event.motionthreshold.100kphup";

        /// <summary>Represents the instant when a vehicle crosses the 100 mph threshold.</summary>
        public const string MotionThreshold100MphUp = "com.qualefen.event.motionthreshold.100mphup";

        /// <summary>Represents the instant when a vehicle crosses the 200 kph threshold.</summary>
        public const string MotionThreshold200KphUp = "com.qualefen.event.motionthreshold.200kphup";

        /// <summary>Represents the instant of 200 meters of distance.</summary>
        public const string MotionThreshold200Metre = "com.qualefen.event.motionthreshold.200m";

        /// <summary>Represents the instant of 0.125 miles of distance.</summary>
        public const string MotionThresholdEighthMile = "com.qualefen.event.motionthreshold.eighthmi";

        /// <summary>Represents the instant of 400 meters of distance.</summary>
        public const string MotionThreshold400Metre = "com.qualefen.event.motionthreshold.400m";

        /// <summary>Represents the instant of 0.25 miles of distance.</summary>
        public const string MotionThresholdQuarterMile = "com.qualefen.event.motionthreshold.quartermi";

        /// <summary>Represents the interval between the launch from 0 to 96 kph and the instant the vehicle returns to 0 kph (the duration).</summary>
        public const string Performance0To96Kph = "com.qualefen.event.performance.0-96kph";

        /// <summary>Represents the instant that the vehicle reaches 96 kph during the launch.</summary>
        public const string Performance0To96KphStart = "com.qualefen.event.performance.0-96kph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after achieving 96 kph.</summary>
        public const string Performance0To96KphEnd = "com.qualefen.event.performance.0-96kph.end";

        /// <summary>Represents the interval between the launch from 0 to 100 kph and the instant the vehicle returns to 0 kph (the duration).</summary>
        public const string Performance0To100Kph = "com.qualefen.event.performance.0-100kph";

        /// <summary>Represents the instant that the vehicle reaches 100 kph during the launch.</summary>
        public const string Performance0To100KphStart = "com.qualefen.event.performance.0-100kph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after achieving 100 kph.</summary>
        public const string Performance0To100KphEnd = "com.qualefen.event.performance.0-100kph.end";

        /// <summary>Represents the interval between the launch from 0 to 0 kph and the instant the vehicle returns to 0 kph (the duration).</summary>
        public const string Performance0To100To0Kph = "com.qualefen.event.performance.0-100-0kph";

        /// <summary>Represents the instant that the vehicle reaches 0 kph during the launch.</summary>
        public const string Performance0To100To0KphStart = "com.qualefen.event.performance.0-100-0kph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after achieving 0 kph.</summary>
        public const string Performance0To100To0KphEnd = "com.qualefen.event.performance.0-100-0kph.end";

        /// <summary>Represents the interval between the launch from 0 to 160 kph and the instant the vehicle returns to 0 kph (the duration).</summary>
        public const string Performance0To160Kph = "com.qualefen.event.performance.0-160kph";

        /// <summary>Represents the instant that the vehicle reaches 160 kph during the launch.</summary>
        public const string Performance0To160KphStart = "com.qualefen.event.performance.0-160kph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after achieving 160 kph.</summary>
        public const string Performance0To160KphEnd = "com.qualefen.event.performance.0-160kph.end";

        /// <summary>Represents the interval between the launch from 0 to 0 kph and the instant the vehicle returns to 0 kph (the duration).</summary>
        public const string Performance0To160To0Kph = "com.qualefen.event.performance.0-160-0kph";

        /// <summary>Represents the instant that the vehicle reaches 0 kph during the launch.</summary>
        public const string Performance0To160To0KphStart = "com.qualefen.event.performance.0-160-0kph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after achieving 0 kph.</summary>
        public const string Performance0To160To0KphEnd = "com.qualefen.event.performance.0-160-0kph.end";

        /// <summary>Represents the interval between the launch from 0 to 200 kph and the instant the vehicle returns to 0 kph (the duration).</summary>
        public const string Performance0To200Kph = "com.qualefen.event.performance.0-200kph";

        /// <summary>Represents the instant that the vehicle reaches 200 kph during the launch.</summary>
        public const string Performance0To200KphStart = "com.qualefen.event.performance.0-200kph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after achieving 200 kph.</summary>
        public const string Performance0To200KphEnd = "com.qualefen.event.performance.0-200kph.end";

        /// <summary>Represents the interval between the launch from 0 to 0 kph and the instant the vehicle returns to 0 kph (the duration).</summary>
        public const string Performance0To200To0Kph = "com.qualefen.event.performance.0-200-0kph";

        /// <summary>Represents the instant that the vehicle reaches 0 kph during the launch.</summary>
        public const string Performance0To200To0KphStart = "com.qualefen.event.performance.0-200-0kph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after achieving 0 kph.</summary>
        public const string Performance0To200To0KphEnd = "com.qualefen.event.performance.0-200-0kph.end";

        /// <summary>Represents the interval between the launch and the instant the vehicle traverses 200 meters of distance.</summary>
        public const string PerformanceStanding200Metres = "com.qualefen.event.performance.standing200m";

        /// <summary>Represents the `instant that the vehicle completes the launch` or `instant that the vehicle enters the specified start speed range after the launch`. start speed range is 0 to 1.5 mph (2.41402 kph), inclusive both ends.</summary>
        public const string PerformanceStanding200MetresStart = "com.qualefen.event.performance.standing200m.start";

        /// <summary>Represents the instant that the vehicle has traversed 200 meters.</summary>
        public const string PerformanceStanding200MetresEnd = "com.qualefen.event.performance.standing200m.end";

        /// <summary>Represents the interval between the launch and the instant the vehicle traverses 400 meters of distance.</summary>
        public const string PerformanceStanding400Metres = "com.qualefen.event.performance.standing400m";

        /// <summary>Represents the `instant that the vehicle completes the launch` or `instant that the vehicle enters the specified start speed range after the launch`. start speed range is 0 to 1.5 mph (2.41402 kph), inclusive both ends.</summary>
        public const string PerformanceStanding400MetresStart = "com.qualefen.event.performance.standing400m.start";

        /// <summary>Represents the instant that the vehicle has traversed 400 meters.</summary>
        public const string PerformanceStanding400MetresEnd = "com.qualefen.event.performance.standing400m.end";

        /// <summary>Represents the interval between the launch and the instant the vehicle traverses 402 meters of distance.</summary>
        public const string PerformanceStanding402Metres = "com.qualefen.event.performance.standing402m";

        /// <summary>Represents the `instant that the vehicle completes the launch` or `instant that the vehicle enters the specified start speed range after the launch`. start speed range is 0 to 1.5 mph (2.41402 kph), inclusive both ends.</summary>
        public const string PerformanceStanding402MetresStart = "com.qualefen.event.performance.standing402m.start";

        /// <summary>Represents the instant that the vehicle has traversed 402 meters.</summary>
        public const string PerformanceStanding402MetresEnd = "com.qualefen.event.performance.standing402m.end";

        /// <summary>Represents the interval between the instant that significant longitudinal acceleration is detected for a vehicle from rest, and the instant the vehicle attains 96.5606 kph (60 mph) for the first time; this is typically referred to as a 0 - 60 mph event.</summary>
        public const string Performance0To60Mph = "com.qualefen.event.performance.0-60mph";

        /// <summary>Represents the `instant that the vehicle completes the launch` or `instant that the vehicle enters the specified start speed range after the launch`. start speed range is 0 to 1.5 mph (2.41402 kph), inclusive both ends.</summary>
        public const string Performance0To60MphStart = "com.qualefen.event.performance.0-60mph.start";

        /// <summary>Represents the instant that the vehicle achieves 60 mph.</summary>
        public const string Performance0To60MphEnd = "com.qualefen.event.performance.0-60mph.end";

        /// <summary>Represents the interval between the instant that significant longitudinal acceleration is detected for a vehicle from rest, and the instant the vehicle attains 161.165 kph (100 mph) for the first time; this is typically referred to as a 0 - 100 mph event.</summary>
        public const string Performance0To100Mph = "com.qualefen.event.performance.0-100mph";

        /// <summary>Represents the `instant that the vehicle completes the launch` or `instant that the vehicle enters the specified start speed range after the launch`. start speed range is 0 to 1.5 mph (2.41402 kph), inclusive both ends.</summary>
        public const string Performance0To100MphStart = "com.qualefen.event.performance.0-100mph.start";

        /// <summary>Represents the instant that the vehicle achieves 100 mph.</summary>
        public const string Performance0To100MphEnd = "com.qualefen.event.performance.0-100mph.end";

        /// <summary>Represents the interval between the standard independent launch and the instant the vehicle returns to 0 kph.</summary>
        public const string Performance0To100To0Mph = "com.qualefen.event.performance.0-100-0mph";

        /// <summary>Represents the instant that the vehicle achieves 100 mph during the standard independent 0 - 100 mph event.</summary>
        public const string Performance0To100To0MphStart = "com.qualefen.event.performance.0-100-0mph.start";

        /// <summary>Represents the instant that the vehicle returns to 0 kph after the standard independent 0 - 100 mph event.</summary>
        public const string Performance0To100To0MphEnd = "com.qualefen.event.performance.0-100-0mph.end";

        /// <summary>Represents the interval between the launch and the instant the vehicle traverses 0.125 miles of distance.</summary>
        public const string PerformanceStandingEighthMile = "com.qualefen.event.performance.standingeighthmi";

        /// <summary>Represents the `instant that the vehicle completes the launch` or `instant that the vehicle enters the specified start speed range after the launch`. start speed range is 0 to 1.5 mph (2.41402 kph), inclusive both ends.</summary>
        public const string PerformanceStandingEighthMileStart = "com.qualefen.event.performance.standingeighthmi.start";

        /// <summary>Represents the instant that the vehicle has traversed 0.125 miles.</summary>
        public const string PerformanceStandingEighthMileEnd = "com.qualefen.event.performance.standingeighthmi.end";

        /// <summary>Represents the interval between the launch and the instant the vehicle traverses 0.25 miles of distance.</summary>
        public const string PerformanceStandingQuarterMile = "com.qualefen.event.performance.standingquartermi";

        /// <summary>Represents the `instant that the vehicle completes the launch` or `instant that the vehicle enters the specified start speed range after the launch`. start speed range is 0 to 1.5 mph (2.41402 kph), inclusive both ends.</summary>
        public const string PerformanceStandingQuarterMileStart = "com.qualefen.event.performance.standingquartermi.start";

        /// <summary>Represents the instant that the vehicle has traversed 0.25 miles.</summary>
        public const string PerformanceStandingQuarterMileEnd = "com.qualefen.event.performance.standingquartermi.end";

        /// <summary>Represents the instant that the vehicle has traversed 60 feet (21.3563 meters) (figure depends on surface routes supplied).</summary>
        public const string DragRace60feet = "com.qualefen.event.dragrace.60ft";

        /// <summary>Represents the instant that the vehicle has reached 330 feet (100.58 meters) (figure depends on surface routes supplied).</summary>
        public const string DragRace330feet = "com.qualefen.event.dragrace.330ft";

        /// <summary>Represents the instant that the vehicle has reached 1000 feet (304.8 meters) (figure depends on surface routes supplied).</summary>
        public const string DragRace1000feet = "com.qualefen.event.dragrace.1000ft";

        /// <summary>Represents the instant that the vehicle has reached 0.125 miles (201.168 meters).</summary>
        public const string DragRaceEighthMile = "com.qualefen.event.dragrace.eighthmi";

        /// <summary>Represents the instant that the vehicle has reached 0.25 miles (402.336 meters) (figure depends on surface routes supplied).</summary>
        public const string DragRaceQuarterMile = "com.qualefen.event.dragrace.quartermi";

        /// <summary>Represents the instant that the vehicle has reached 20 meters.</summary>
        public const string DragRace20m = "com.qualefen.event.dragrace.20m";

        /// <summary>Represents the instant that the vehicle has reached 100 meters.</summary>
        public const string DragRace100m = "com.qualefen.event.dragrace.100m";

        /// <summary>Represents the instant that the vehicle has reached 200 meters.</summary>
        public const string DragRace200m = "com.qualefen.event.dragrace.200m";

        /// <summary>Represents the instant that the vehicle has reached 300 meters.</summary>
        public const string DragRace300m = "com.qualefen.event.dragrace.300m";

        /// <summary>Represents the instant that the vehicle has reached 400 meters.</summary>
        public const string DragRace400m = "com.qualefen.event.dragrace.400m";

        /// <summary>Represents the instant that a previously staged vehicle has moved.</summary>
        public const string DragRaceStarted = "com.qualefen.event.dragrace.started";

        /// <summary>Represents the instant that the vehicle has come to rest.</summary>
        public const string DragRaceFinished = "com.qualefen.event.dragrace.finished";

        /// <summary>Represents the instant that the driver has indicated they are aborting the run.</summary>
        public const string DragRaceAborted = "com.qualefen.event.dragrace.aborted";
    }
}
