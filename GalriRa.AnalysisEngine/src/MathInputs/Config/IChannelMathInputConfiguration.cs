using System;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathInputs.Config
{
	/// <summary>
	/// Defines an interface that math event group configurations follow, for a telemetry channel.
	/// </summary>
	public interface IChannelMathInputConfiguration
		: IMathInputConfiguration
	{
		/// <summary>
		/// Flags whether the input is a neighbor or not, i.e. whether an offset is included in the tag.
		/// </summary>
		/// <remarks>Neighbor tags include a lookup offset, e.g. <c>aX500</c> indicates the value of the ax channel at
		/// an offset of 500ms from the current time.</remarks>
		public bool IsNeighbor
		{ get; }

		/// <summary>
		/// Flags whether the input is a vector input
		/// </summary>
		public bool IsVector
		{ get; }

		/// <summary>
		/// A collection of tags, provided when <see cref="IsVector"/> is <c>true</c>, corresponding to the vector
		/// components.
		/// </summary>
		public IEnumerable<string> VectorComponentTags
		{ get; }
	}

	/// <summary>
	/// Defines a factory method for repeated construction of the <see cref="IChannelMathInputConfiguration"/> type.
	/// </summary>
	/// <param name="tag">The tag for which configuration is required.</param>
	/// <param name="isNeighbor">Defines whether the tag is a neighbor tag i.e. includes a lookup offset</param>
	/// <param name="isVector">Defines whether the tag is a vector</param>
	/// <param name="vectorComponentTags">The vector component tags, to be provided when <see cref="isVector"/> is
	/// <c>true</c></param>
	/// <remarks>This is intended to permit channels to be injected as dependencies of other classes, improving the test
	/// support within this assembly.</remarks>
	public delegate IChannelMathInputConfiguration ChannelMathInputConfigurationFactory(
		string tag,
		bool isNeighbor = default,
		bool isVector = default,
		IEnumerable<string> vectorComponentTags = default);
}
