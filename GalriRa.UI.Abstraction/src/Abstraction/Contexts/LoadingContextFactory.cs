/*
 * Delegate type that produces an ILoadingContext bound to a given IShowable.
 */
namespace GalriRa.UI.Abstraction.Contexts
{
    public delegate ILoadingContext LoadingContextFactory(IShowable showable);
}
