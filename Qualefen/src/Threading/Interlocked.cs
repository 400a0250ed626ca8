/*
 * A non-reentrant try-lock flag: TryEnter succeeds only if it swaps 0 to 1, and Release resets the
 * flag to 0 whoever calls it.
 */
using System.Threading;

namespace Qualefen.Threading
{
    public class Interlocked : IInterlocked
    {
        public bool TryEnter()
            => System.Threading.Interlocked.Exchange(ref m_resource, 1) == 0;

        public void Release()
            => System.Threading.Interlocked.Exchange(ref m_resource, 0);

        private int m_resource;
    }
}
