namespace GalriRa.Tags
{
    [System.Obsolete("Use GalriRa.Tags.Overlays.OverlayTags instead.")]
	[System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "0.1.1")]
	public static class OverlayTags
	{
		public const string Tachometer = "com.qualefen.overlay.tachometer";
		public const string Speed = "com.qualefen.overlay.speed";
		public const string Transmission = "com.qualefen.overlay.transmission";
		public const string LateralG = "com.qualefen.overlay.lateralg";
		public const string Odometer = "com.qualefen.overlay.odometer";
		public const string DateTime = "com.qualefen.overlay.datetime";
		public const string FrictionBubble = "com.qualefen.overlay.frictionbubble";
		public const string TrackMap = "com.qualefen.overlay.trackmap";
		public const string SteeringAngle = "com.qualefen.overlay.steeringangle";
		public const string ActiveHandling = "com.qualefen.overlay.activehandling";
		public const string CurrentLapTime = "com.qualefen.overlay.currentlaptime";
		public const string DriveMode = "com.qualefen.overlay.drivemode";
		public const string GainLoss = "com.qualefen.overlay.gainloss";
		public const string Charge = "com.qualefen.overlay.charge";
		public const string Ev = "com.qualefen.overlay.ev";
		public const string PerformanceTimers = "com.qualefen.overlay.performancetimers";
		public const string WheelSlip = "com.qualefen.overlay.wheelslip";
		public const string LanchControl = "com.qualefen.launchcontrol";
	}
}
