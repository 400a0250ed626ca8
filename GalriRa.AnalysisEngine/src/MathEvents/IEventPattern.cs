/*
 * Pattern matches are reported as start index and count; overlap defaults to true.
 */
using GalriRa.AnalysisEngine.Providers.Events;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathEvents;

public interface IEventPattern
{
    IEnumerable<(int index, int count)> Matches(IReadOnlyList<IEvent> events, bool overlap = true);
}
