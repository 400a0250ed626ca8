/*
 * Shared base for channel contexts. It rejects a null or blank tag at construction and stores the
 * requester as given, so a null requester makes IsValid false.
 */
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public abstract class ChannelDataContextBase<TRequester>
        where TRequester : class
    {
        protected ChannelDataContextBase(string tag, TRequester requester)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            Requester = requester;
        }

        public TRequester Requester { get; }
        public bool IsValid => Requester != null;
        public string Tag { get; }
    }
}
