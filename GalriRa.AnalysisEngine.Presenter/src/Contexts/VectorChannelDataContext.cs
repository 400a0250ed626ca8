using GalriRa.AnalysisEngine.Presenter.Requesters;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    /// <summary>
    /// Default implementation of <see cref="IVectorChannelDataContext"/>.
    /// </summary>
    public class VectorChannelDataContext
        : ChannelDataContextBase<IVectorChannelValueRequester>, IVectorChannelDataContext
    {
        /// <inheritdoc />
        public VectorChannelDataContext(string tag, IVectorChannelValueRequester requester)
            : base(tag, requester) { }
    }
}
