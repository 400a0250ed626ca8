using System.CodeDom.Compiler;

using JetBrains.Annotations;

namespace GalriRa.Tags.Overlays;

[PublicAPI]
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class OverlayTags {
    public static readonly Schema.OverlayTag TimeDelta = new Schema.OverlayTag("com.qualefen.overlay.timedelta");
    public static readonly Schema.OverlayTag Tachometer = new Schema.OverlayTag("com.qualefen.overlay.tachometer");
    public static readonly Schema.OverlayTag TachoEngineStartStop = new Schema.OverlayTag("com.qualefen.overlay.tachoenginestartstop");
    public static readonly Schema.OverlayTag Speed = new Schema.OverlayTag("com.qualefen.overlay.speed");
    public static readonly Schema.OverlayTag Transmission = new Schema.OverlayTag("com.qualefen.overlay.transmission");
    public static readonly Schema.OverlayTag LateralG = new Schema.OverlayTag("com.qualefen.overlay.lateralg");
    public static readonly Schema.OverlayTag LongitudinalG = new Schema.OverlayTag("com.qualefen.overlay.longitudinalg");
    public static readonly Schema.OverlayTag ForcesMagnitude = new Schema.OverlayTag("com.qualefen.overlay.forcesmagnitude");
    public static readonly Schema.OverlayTag Odometer = new Schema.OverlayTag("com.qualefen.overlay.odometer");
    public static readonly Schema.OverlayTag DateTime = new Schema.OverlayTag("com.qualefen.overlay.datetime");
    public static readonly Schema.OverlayTag FrictionBubble = new Schema.OverlayTag("com.qualefen.overlay.frictionbubble");
    public static readonly Schema.OverlayTag TrackMap = new Schema.OverlayTag("com.qualefen.overlay.trackmap");
    public static readonly Schema.OverlayTag SteeringAngle = new Schema.OverlayTag("com.qualefen.overlay.steeringangle");
    public static readonly Schema.OverlayTag ActiveHandling = new Schema.OverlayTag("com.qualefen.overlay.activehandling");
    public static readonly Schema.OverlayTag CurrentLapTime = new Schema.OverlayTag("com.qualefen.overlay.currentlaptime");
    public static readonly Schema.OverlayTag DriveMode = new Schema.OverlayTag("com.qualefen.overlay.drivemode");
    public static readonly Schema.OverlayTag PerformanceTractionMode = new Schema.OverlayTag("com.qualefen.overlay.performancetractionmode");
    public static readonly Schema.OverlayTag GainLoss = new Schema.OverlayTag("com.qualefen.overlay.gainloss");
    public static readonly Schema.OverlayTag Charge = new Schema.OverlayTag("com.qualefen.overlay.charge");
    public static readonly Schema.OverlayTag ChargeIndicator = new Schema.OverlayTag("com.qualefen.overlay.chargeindicator");
    public static readonly Schema.OverlayTag Ev = new Schema.OverlayTag("com.qualefen.overlay.ev");
    public static readonly Schema.OverlayTag ElectricVehiclePower = new Schema.OverlayTag("com.qualefen.electricvehiclepower");
    public static readonly Schema.OverlayTag BrakePosition = new Schema.OverlayTag("com.qualefen.overlay.brakeposition");
    public static readonly Schema.OverlayTag ThrottlePosition = new Schema.OverlayTag("com.qualefen.overlay.throttleposition");
    public static readonly Schema.OverlayTag Gear = new Schema.OverlayTag("com.qualefen.overlay.gear");
    public static readonly Schema.OverlayTag PerformanceTimers = new Schema.OverlayTag("com.qualefen.overlay.performancetimers");
    public static readonly Schema.OverlayTag WheelSlip = new Schema.OverlayTag("com.qualefen.overlay.wheelslip");
    public static readonly Schema.OverlayTag LaunchControl = new Schema.OverlayTag("com.qualefen.overlay.launchcontrol");
    public static readonly Schema.OverlayTag SteeringAngleWheelSlip = new Schema.OverlayTag("com.qualefen.overlay.steeringanglewheelslip");
    public static readonly Schema.OverlayTag PerformanceTimerVelocity0ToX = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.velocity0-x");
    public static readonly Schema.OverlayTag PerformanceTimerVelocity0ToXTo0 = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.velocity0-x-0");
    public static readonly Schema.OverlayTag PerformanceTimer0To96Kph = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.0-96kph");
    public static readonly Schema.OverlayTag PerformanceTimer0To160Kph = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.0-160kph");
    public static readonly Schema.OverlayTag PerformanceTimer0To160To0Kph = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.0-160-0kph");
    public static readonly Schema.OverlayTag PerformanceTimerStanding402Metres = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.standing402m");
    public static readonly Schema.OverlayTag PerformanceTimer0To60Mph = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.0-60mph");
    public static readonly Schema.OverlayTag PerformanceTimer0To100Mph = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.0-100mph");
    public static readonly Schema.OverlayTag PerformanceTimer0To100To0Mph = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.0-100-0mph");
    public static readonly Schema.OverlayTag PerformanceTimerStandingQuarterMile = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.standingquartermile");
    public static readonly Schema.OverlayTag PerformanceTimerVelocityXToX = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.velocityx-x");
    public static readonly Schema.OverlayTag PerformanceTimerElapsedTime = new Schema.OverlayTag("com.qualefen.overlay.performancetimer.elapsed");
    public static readonly Schema.OverlayTag AmbientAirTemperature = new Schema.OverlayTag("com.qualefen.overlay.ambientairtemperature");
    public static readonly Schema.OverlayTag DragEvent = new Schema.OverlayTag("com.qualefen.overlay.dragevent");
}
