namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Calculates the minimum or maximum value of a channel and when it occurred.
/// </summary>
public interface IMinOrMaxStatisticCalculator
{
}

/// <summary>
/// Calculates the minimum or maximum value of a channel and when it occurred, for values of type <typeparamref name="TInputValue"/>.
/// </summary>
public interface IMinOrMaxStatisticCalculator<TInputValue> : IMinOrMaxStatisticCalculator, ISingleChannelStatisticCalculator<TInputValue>
    where TInputValue : struct, IEquatable<TInputValue>
{
}
