/*
 * Holds the path geometries declared as XAML content. Each change reported by WatchAddList is
 * forwarded to the parent FeatureFrame, and the notification is dropped while no parent is set.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Converters;
using GalriRa.UI.Shapes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls;

[ExcludeFromCodeCoverage]
[ContentProperty(nameof(PathGeometries))]
public class StrokePathGeometryGroup
{
    public StrokePathGeometryGroup()
    {
        PathGeometries = new WatchAddList<ComplexPathGeometry>(OnPathGeometriesChanged);
    }

    public IList<ComplexPathGeometry> PathGeometries { get; }

    public FeatureFrame? Parent { get; set; }

    private void OnPathGeometriesChanged(IList<ComplexPathGeometry> pathGeometries)
    {
        Parent?.OnStrokePathGeometriesChanged(pathGeometries);
    }
}
