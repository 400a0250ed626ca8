/*
 * Hands out a new, uncancelled token source on every call; nothing is cached or shared.
 */
namespace Qualefen.Threading
{
    public class CancellationTokenSourceFactory : ICancellationTokenSourceFactory
    {
        public ICancellationTokenSource Create()
            => new CancellationTokenSource();
    }
}
