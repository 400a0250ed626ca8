using System.Collections.Generic;

using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks
{
	/// <summary>
	/// Defines an interface that permits interaction with the membership of a channel.
	/// </summary>
	public interface IChannelBlockProvider
	{
		/// <summary>
		/// A collection of <see cref="IChannelBlock"/> instances.
		/// </summary>
		IReadOnlyList<IChannelBlock> Blocks
		{ get; }
	}

	/// <summary>
	/// Defines an interface that permits interaction with the membership of a channel.
	/// </summary>
	public interface IChannelBlockProvider<TBlock>
		: IChannelBlockProvider
		where TBlock : IChannelBlock
	{
		/// <summary>
		/// A collection of <see cref="IChannelBlock"/> instances.
		/// </summary>
		new IReadOnlyList<TBlock> Blocks
		{ get; }
	}
}
