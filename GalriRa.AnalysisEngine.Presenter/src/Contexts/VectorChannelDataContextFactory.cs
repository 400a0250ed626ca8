/*
 * Builds an IVectorChannelDataContext from a channel tag and a vector value requester.
 */
using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts;

public delegate IVectorChannelDataContext VectorChannelDataContextFactory(
	string tag,
	IVectorChannelValueRequester requester
);
