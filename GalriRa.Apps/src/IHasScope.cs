/*
 * Lets an object expose the scoped dependency service it holds.
 */
using Qualefen.Services;

namespace GalriRa.Apps
{
    public interface IHasScope
    {
        IScopedDependencyService DependencyService { get; }
    }
}
