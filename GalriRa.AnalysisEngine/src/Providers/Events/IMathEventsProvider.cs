/*
 * An events provider that also exposes the invalidatables its calculation depends on.
 */
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.Providers.Events;

public interface IMathEventsProvider : IEventsProvider
{
    IEnumerable<IInvalidatable> CalculationInvalidators { get; }
}
