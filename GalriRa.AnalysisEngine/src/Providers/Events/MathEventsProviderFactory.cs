/*
 * Builds a math events provider from a name, a cancellable async event calculation and the
 * invalidators for that calculation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.Providers.Events;

public delegate IMathEventsProvider MathEventsProviderFactory(
    string name,
    Func<CancellationToken, Task<IEnumerable<IEvent>>> calculation,
    IEnumerable<IInvalidatable> calculationInvalidators);
