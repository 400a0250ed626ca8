/*
 * A data domain built on a channel. It has a tag, an observable validity state (Unknown, Valid or
 * Invalid), async initialization, on-demand loading and disposal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Providers.Outing;

public enum DataDomainValidityState
{
    Unknown,
    Valid,
    Invalid
}

public interface IChannelDataDomain : IDataDomain<double, IRange>,
    IDomainValueProvider<double>,
    IDisposable
{
    string Tag { get; }
    IReadOnlyNotifiableValue<DataDomainValidityState> ValidityState { get; }

    ValueTask EnsureLoadedAsync(CancellationToken cancellationToken);
    Task InitializeAsync(CancellationToken cancellationToken = default);
}
