using Qualefen.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apps.Services.Hosted
{
    /// <summary>
    /// Offers a convenient proxy for a service that may come in-process or out-of-process (hosted service)
    /// </summary>
    public interface IServiceProxy<TService> : IDisposable
    {
        /// <summary>
        /// Awaits a connected service whether in-process or hosted; callers should pass a token to
        /// bound the wait.
        /// </summary>
        Task<TService> GetConnectedServiceAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Observe this to react when the underlying service starts or stops.
        /// </summary>
        IReadOnlyNotifiableValue<bool> IsRunning { get; }
    }
}
