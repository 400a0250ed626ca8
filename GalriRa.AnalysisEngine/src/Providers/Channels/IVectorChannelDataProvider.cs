using System.Collections.Generic;

using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels
{
	/// <summary>
	/// Defines a data provider for a vector channel composed of several component channels.
	/// </summary>
	public interface IVectorChannelDataProvider
		: IInstantaneousChannelDataProvider<IVectorMeasurement>,
		  IRangedChannelDataProvider<IVectorMeasurement>,
		  IInvalidatable
	{
		/// <summary>
		/// The tag of the vector channel.
		/// </summary>
		string Tag
		{ get; }

		/// <summary>
		/// The data providers for each vector component.
		/// </summary>
		IEnumerable<IChannelDataProvider> Components
		{ get; }
	}

	/// <summary>
	/// Defines a factory method for constructing instances of the <see cref="IVectorChannelDataProvider"/>
	/// implementation.
	/// </summary>
	/// <param name="tag">The tag of the vector channel.</param>
	/// <param name="channelDataProviders">The data providers for each vector component.</param>
	/// <remarks>This is intended to permit <see cref="IVectorChannelDataProvider"/> implementations to be
	/// injected as dependencies of other classes, improving the test support within this assembly.</remarks>
	public delegate IVectorChannelDataProvider VectorChannelDataProviderFactory(
		string tag,
		IEnumerable<IChannelDataProvider> channelDataProviders);
}
