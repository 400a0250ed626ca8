/*
 * Builds an IVectorChannelValueRequester from a vector channel data provider, an outing data span
 * and a vector channel units configuration.
 */
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Requesters;

public delegate IVectorChannelValueRequester VectorChannelValueRequesterFactory(
	IVectorChannelDataProvider channelDataProvider,
	IOutingDataSpan outingDataSpan,
	IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration
);
