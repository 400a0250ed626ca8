namespace GalriRa.AnalysisEngine.MathInputs.Config
{
	/// <summary>
	/// Defines an interface that math event group configurations follow, for a telemetry channel.
	/// </summary>
	public interface IMathInputConfiguration
	{
		/// <summary>
		/// The tag to obtain data from. This may include a lookup offset for neighbor calculations, as well as
		/// information about the region to be calculated otherwise.
		/// </summary>
		public string Tag
		{ get; }
	}
}
