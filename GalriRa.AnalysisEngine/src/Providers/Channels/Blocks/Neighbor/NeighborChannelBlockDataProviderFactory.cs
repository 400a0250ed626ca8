/*
 * Wraps channel block data providers in neighbor providers that report measurements with offsets,
 * and every wrapper it builds shares one measurement factory. Create handles an untyped provider
 * by resolving its value type at runtime. CreateGeneric then picks the periodic or aperiodic
 * wrapper by the provider's runtime kind, and CreatePeriodic and CreateAperiodic build those
 * wrappers directly.
 */
using System;
using GalriRa.AnalysisEngine.Providers.Channels.Blocks.Math;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Channels.Blocks.Neighbor;

public class NeighborChannelBlockDataProviderFactory : INeighborChannelBlockDataProviderFactory
{
    private readonly INeighborMeasurementFactory m_measurementFactory;

    public NeighborChannelBlockDataProviderFactory(INeighborMeasurementFactory measurementFactory)
    {
        m_measurementFactory = measurementFactory.ThrowIfNull(nameof(measurementFactory));
    }
    
    /// <inheritdoc />
    public INeighborChannelBlockDataProvider Create(IChannelBlockDataProvider valueProvider)
    {
        if (valueProvider == null)
        {
            throw new ArgumentNullException(nameof(valueProvider));
        }

        try
        {
            // The dynamic cast makes overload binding happen at runtime, so CreateGeneric's type
            // argument is inferred from the provider's actual IChannelBlockDataProvider<T>
            // implementation. A provider with no such implementation fails binding, and that
            // failure is rethrown below as an ArgumentException.
            return (INeighborChannelBlockDataProvider)CreateGeneric((dynamic)valueProvider);
        }
        catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
        {
            throw new ArgumentException($"{nameof(valueProvider)} must implement {nameof(IChannelBlockDataProvider)}<T>.", e);
        }
    }

    /// <inheritdoc />
    public INeighborChannelBlockDataProvider<TCalibratedValue> CreateGeneric<TCalibratedValue>(IChannelBlockDataProvider<TCalibratedValue> valueProvider) where TCalibratedValue : struct, IEquatable<TCalibratedValue>
    {
        if (valueProvider == null)
        {
            throw new ArgumentNullException(nameof(valueProvider));
        }

        // The periodic case is tested first, so a provider implementing both the periodic and
        // aperiodic interfaces gets a periodic wrapper. An ArgumentException thrown here is not a
        // binder error, so it reaches Create's caller unchanged.
        return valueProvider switch
        {
            IPeriodicChannelBlockDataProvider<TCalibratedValue> periodicDataProvider => CreatePeriodic(periodicDataProvider),
            IAperiodicChannelBlockDataProvider<TCalibratedValue> aperiodicDataProvider => CreateAperiodic(aperiodicDataProvider),
            _ => throw new ArgumentException($"{nameof(valueProvider)} must be either a periodic or aperiodic channel block provider.", nameof(valueProvider))
        };
    }

    /// <inheritdoc />
    public INeighborAperiodicChannelBlockDataProvider<TCalibratedValue> CreateAperiodic<TCalibratedValue>(IAperiodicChannelBlockDataProvider<TCalibratedValue> valueProvider) where TCalibratedValue : struct, IEquatable<TCalibratedValue>
    {
        if (valueProvider == null)
        {
            throw new ArgumentNullException(nameof(valueProvider));
        }

        // Each call builds a new wrapper; nothing is cached between calls.
        return new NeighborAperiodicChannelBlockDataProvider<TCalibratedValue>(valueProvider, m_measurementFactory);
    }

    /// <inheritdoc />
    public INeighborPeriodicChannelBlockDataProvider<TCalibratedValue> CreatePeriodic<TCalibratedValue>(IPeriodicChannelBlockDataProvider<TCalibratedValue> valueProvider) where TCalibratedValue : struct, IEquatable<TCalibratedValue>
    {
        if (valueProvider == null)
        {
            throw new ArgumentNullException(nameof(valueProvider));
        }

        return new NeighborPeriodicChannelBlockDataProvider<TCalibratedValue>(valueProvider, m_measurementFactory);
    }
}
