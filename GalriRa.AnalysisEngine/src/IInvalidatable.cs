/*
 * Raises an event when its content is invalidated.
 */
using System;

namespace GalriRa.AnalysisEngine
{
    public interface IInvalidatable
    {
        event EventHandler Invalidated;
    }
}
