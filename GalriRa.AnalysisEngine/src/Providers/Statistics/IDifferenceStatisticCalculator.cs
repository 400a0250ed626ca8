namespace GalriRa.AnalysisEngine.Providers.Statistics;

/// <summary>
/// Calculates the difference between the first and last values of a channel.
/// </summary>
public interface IDifferenceStatisticCalculator
{
}

/// <summary>
/// Calculates the difference between the first and last values of a channel, for values of type <typeparamref name="TInputValue"/>.
/// </summary>
public interface IDifferenceStatisticCalculator<TInputValue> : IDifferenceStatisticCalculator, ISingleChannelStatisticCalculator<TInputValue>
    where TInputValue : struct, IEquatable<TInputValue>
{
}
