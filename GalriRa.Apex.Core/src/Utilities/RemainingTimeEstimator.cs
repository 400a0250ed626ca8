/*
 * Estimates the time left for a task from progress fractions between 0 and 1, written to Progress,
 * by keeping an exponentially weighted average of progress per second. Each write replaces the
 * stored time and progress that EstimatedRemainingTime reads.
 */
namespace GalriRa.Apex.Core.Utilities;

public class RemainingTimeEstimator(double alpha) : IRemainingTimeEstimator
{
  private double? m_progressRate;
  private DateTime? m_lastReportedTime;
  private double m_lastReportedProgress;
  private ulong m_sampleCount;
  private readonly double m_alpha = alpha is >= 0 and <= 1 ? alpha : throw new ArgumentOutOfRangeException(nameof(alpha), $"Alpha must be between 0 and 1 (inclusive), but was {alpha}.");

  public double Progress { set => UpdateProgressRate(value); }

  /// <summary>
  /// Null until five rates have been averaged, progress is at least 1% and the rate is positive;
  /// e.g. progress 0.4 at 0.01 per second gives (1 - 0.4) / 0.01 = 60 seconds.
  /// </summary>
  public TimeSpan? EstimatedRemainingTime => m_sampleCount >= 5 && m_lastReportedProgress >= 0.01 && m_progressRate is > 0 ? TimeSpan.FromSeconds((1 - m_lastReportedProgress) / (m_progressRate ?? 0)) : null;

  private void UpdateProgressRate(double progress)
  {
    if (progress is < 0 or > 1)
    {
      throw new ArgumentOutOfRangeException(nameof(progress), $"Progress must be greater than 0, but was {progress}.");
    }
    var currentTime = DateTime.UtcNow;

    // The first report only records a baseline.
    if (m_lastReportedTime is { } lastReportedTime)
    {
      var progressDelta = progress - m_lastReportedProgress;
      var timeDeltaSeconds = (currentTime - lastReportedTime).TotalSeconds;

      // A zero time step is skipped to avoid dividing by zero, but the baseline below still moves.
      if (timeDeltaSeconds > 0)
      {
        var currentRate = progressDelta / timeDeltaSeconds;
        // With alpha 0.3, old rate 0.02 and new 0.01: 0.3 * 0.01 + 0.7 * 0.02 = 0.017.
        m_progressRate = m_progressRate switch
        {
          { } rate => m_alpha * currentRate + (1 - m_alpha) * rate,
          null => currentRate
        };
        m_sampleCount++;
      }
    }

    m_lastReportedTime = currentTime;
    m_lastReportedProgress = progress;
  }
}
