/*
 * Requester of vector measurements that also exposes the vector channel tag and a read-only map of
 * channel configurations keyed by string.
 */
using System.Diagnostics.CodeAnalysis;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

public interface IVectorChannelValueRequester : IOutingValueRequester<IVectorMeasurement>
{
	string VectorChannelTag { get; }
	IReadOnlyDictionary<string, IChannelDataConfiguration> ChannelConfigurations { get; }
}
