/*
 * Turns an action into an IDisposable; every Dispose call runs the action again, with no guard
 * against repeats.
 */
using System;

namespace Qualefen.Threading
{
    public class Releaser : IReleaser
    {
        public Releaser(Action releaseAction)
        {
            m_releaseAction = releaseAction ?? throw new ArgumentNullException(nameof(releaseAction));
        }

        public void Dispose()
            => m_releaseAction();

        private readonly Action m_releaseAction;
    }
}
