/*
 * Builds a closed rectangle that fills the parent's bounds, inset by half the stroke thickness so
 * the stroke stays inside, and rebuilds it when StrokeThickness changes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Shapes;

[ExcludeFromCodeCoverage]
public class DefaultStrokePath : ComplexPathGeometry
{
    protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // Only thickness triggers a rebuild, because it alone moves the inset corner points.
        if (propertyName == StrokeThicknessProperty.PropertyName) CreatePathGeometry();
    }

    public override void CreatePathGeometry()
    {
        // Width and Height are -1 without a parent, so Data is cleared rather than built from
        // missing bounds.
        if (Width < 0 || Height < 0)
        {
            Data = null!;
            return;
        }

        var geometry = new PathGeometry
        {
            Figures = new PathFigureCollection
            {
                CreatePathFigure(StrokeThickness, Width, Height)
            }
        };

        Data = geometry;
    }

    public static PathFigure CreatePathFigure(double strokeThickness, double canvasWidth, double canvasHeight)
    {
        // A stroke is centred on its path, so insetting by half the thickness keeps it inside the
        // canvas; thickness 4 on 100x50 gives corners (2,2), (98,2), (98,48), (2,48).
        var weight = strokeThickness / 2;
        var figure = new PathFigure
        {
            StartPoint = new Point(weight, weight),
            Segments = new PathSegmentCollection
            {
                new PolyLineSegment(new PointCollection
                {
                    new Point(canvasWidth - weight, weight),
                    new Point(canvasWidth - weight, canvasHeight - weight),
                    new Point(weight, canvasHeight - weight),
                    new Point(weight, weight)
                })
            },
            IsClosed = true
        };
        return figure;
    }
}
