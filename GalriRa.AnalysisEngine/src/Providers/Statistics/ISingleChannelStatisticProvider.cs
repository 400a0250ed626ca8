namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Provides a statistic calculated from a single channel.
/// </summary>
public interface ISingleChannelStatisticProvider : IStatisticProvider
{
}

/// <summary>
/// Provides a statistic calculated from a single channel with values of type <typeparamref name="TInputValue"/>.
/// </summary>
public interface ISingleChannelStatisticProvider<TInputValue> : ISingleChannelStatisticProvider
    where TInputValue : struct, IEquatable<TInputValue>
{
}
