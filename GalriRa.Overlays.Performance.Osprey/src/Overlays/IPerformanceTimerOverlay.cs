/*
 * One timer run: the current DragRun, which is nullable when there is none, plus the run's start
 * and end values and the UnitTag they are in.
 */
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Drag;
using GalriRa.Tags.Overlays;
using GalriRa.Tags.Overlays.Schema;
using GalriRa.Tags.Schema;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public interface IPerformanceTimerOverlay : IOverlay
    {
        DragRun? CurrentDragRun { get; }

        double StartValue { get; }
        double EndValue { get; }
        UnitTag Unit { get; }
    }

}
