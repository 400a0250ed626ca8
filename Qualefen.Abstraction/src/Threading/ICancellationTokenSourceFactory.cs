/*
 * Creates cancellation token source instances through an injectable interface.
 */
namespace Qualefen.Threading
{
    public interface ICancellationTokenSourceFactory
    {
        ICancellationTokenSource Create();
    }
}
