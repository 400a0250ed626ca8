/*
 * Disposable source of overlay values: a notifiable value and channel-tag pair, an Initialize
 * step, and async lookup of a measurement at a given time.
 */
using Qualefen.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Overlays.Providers
{
    public interface IOverlayValueProvider : IDisposable
    {
        IReadOnlyNotifiableValue<(OverlayValue?, string)> Value { get; }

        void Initialize();

        ValueTask<IMeasurement> GetValueAtAsync(
            TimeSpan time,
            CancellationToken cancellationToken = default);
    }
}
