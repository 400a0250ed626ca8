/*
 * Builds an IReleaser around the action to run when it releases.
 */
using System;

namespace Qualefen.Threading
{
    public interface IReleaserFactory
    {
        IReleaser Create( Action releaseAction );
    }
}
