/*
 * A hosted-service holder that is disposable and covariant in the type it exposes.
 */
using System;

namespace GalriRa.Apps.Services.Hosted
{
    /// <summary>
    /// Because THosted is declared out, an IServiceHost of a derived type can be used where one of
    /// its base type is expected.
    /// </summary>
    public interface IServiceHost<out THosted> : IDisposable
    {
        THosted HostedService { get; }
    }
}
