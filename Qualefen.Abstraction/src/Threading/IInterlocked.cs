/*
 * Pairs a non-blocking TryEnter that reports success as bool with Release.
 */
namespace Qualefen.Threading
{
    public interface IInterlocked
    {
        bool TryEnter();
        void Release();
    }
}
