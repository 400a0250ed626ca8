/*
 * Pairs a time region with a weight and a best flag, and carries a settable selection.
 */
using Qualefen.Data;
using Qualefen.Services;

namespace Qualefen.TimeRegions
{
    public interface IWeightedTimeRegion
    {
        ITimeRegion TimeRegion { get; }
        double Weight { get; }
        bool IsBest { get; }
        bool IsSelected { get; set; }
    }
}
