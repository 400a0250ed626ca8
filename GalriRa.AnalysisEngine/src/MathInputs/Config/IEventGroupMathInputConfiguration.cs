namespace GalriRa.AnalysisEngine.MathInputs.Config
{
	/// <summary>
	/// A type alias for the <see cref="IMathInputConfiguration"/> type, enabling event group inputs to be described.
	/// </summary>
	public interface IEventGroupMathInputConfiguration
		: IMathInputConfiguration
	{ }

	/// <summary>
	/// Defines a factory method for repeated construction of the <see cref="IEventGroupMathInputConfiguration"/> type.
	/// </summary>
	/// <param name="tag">The tag of the event group the configuration class is being built to represent.</param>
	/// <remarks>This is intended to permit input configurations to be injected as dependencies of other classes,
	/// improving the test support within this assembly.</remarks>
	public delegate IEventGroupMathInputConfiguration EventGroupMathInputConfigurationFactory(string tag);
}
