/*
 * As an Autofac IStartable, its Start is called when the container is built.
 */
using System.Threading.Tasks;
using Autofac;

namespace GalriRa.Apps.Services
{
    public interface IStorageMonitorService : IStartable
    {
        ValueTask OnCacheLimitExceeded(long bytesExceededBy);

        ValueTask TriggerAsync();
    }
}
