/*
 * Message constants for tracked monotonicity check results, marked with the TrackedEvents
 * attribute.
 */
using Qualefen.Logging;

namespace GalriRa.AnalysisEngine;

[TrackedEvents]
public static class TrackedEvents
{
    public const string MonotonicityFailed = "Monotonicity check failed irrecoverably";
    public const string MonotonicitySuccessWithIssues = "Monotonicity check passed with issues";
}
