/*
 * Clip geometry that reports how much it overlaps for a given size.
 */
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls;

public interface IOverlappingClipGeometry
{
    double CalculateOverlap(Size size);
}
