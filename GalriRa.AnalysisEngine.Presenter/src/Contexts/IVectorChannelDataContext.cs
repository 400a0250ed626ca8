using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts;

/// <summary>
/// A data context of a vector channel.
/// </summary>
public interface IVectorChannelDataContext
{
	/// <summary>
	/// Gets the value requester.
	/// </summary>
	IVectorChannelValueRequester Requester { get; }

	/// <summary>
	/// Gets a value indicating that a vector measurement is available.
	/// It is `true`, even if the one or more channel values are invalid.
	/// </summary>
	bool IsValid { get; }

	/// <summary>
	/// Tag of the vector channel this context was created for; it is the tag passed to
	/// VectorChannelDataContextFactory.
	/// </summary>
	string Tag { get; }    
}
