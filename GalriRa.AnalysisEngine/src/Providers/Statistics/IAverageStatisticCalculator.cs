namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Calculates the time-weighted average of a channel.
/// </summary>
public interface IAverageStatisticCalculator
{
}

/// <summary>
/// Calculates the time-weighted average of a channel with values of type <typeparamref name="TInputValue"/>.
/// </summary>
public interface IAverageStatisticCalculator<TInputValue> : IAverageStatisticCalculator, ISingleChannelStatisticCalculator<TInputValue>
    where TInputValue : struct, IEquatable<TInputValue>
{
}

/// <summary>
/// Calculates the time-weighted average of a channel, summing in <typeparamref name="TAccumulatorValue"/> and
/// giving the result as <typeparamref name="TOutputValue"/>.
/// </summary>
public interface IAverageStatisticCalculator<TInputValue, TAccumulatorValue, TOutputValue> : IAverageStatisticCalculator<TInputValue>
    where TInputValue : struct, IEquatable<TInputValue>
    where TAccumulatorValue : struct, IEquatable<TAccumulatorValue>
    where TOutputValue : struct, IEquatable<TOutputValue>
{
}
