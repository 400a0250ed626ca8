/*
 * Creates one new Releaser per call around the given action.
 */
using System;

namespace Qualefen.Threading
{
    public class ReleaserFactory : IReleaserFactory
    {
        public IReleaser Create(Action releaseAction)
            => new Releaser(releaseAction);
    }
}
