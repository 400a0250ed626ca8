/*
 * Adds bindable stroke settings and a fill brush to the geometry base, and routes CreateGeometry
 * into an abstract CreatePathGeometry so subclasses only build path data.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Shapes;

[ExcludeFromCodeCoverage]
public abstract class ComplexPathGeometry : ComplexGeometry
{
    /// <summary>
    /// Defaults to Brush.Default and binds one-way, so a bound source can set the stroke but the
    /// value does not flow back to it.
    /// </summary>
    public static readonly BindableProperty StrokeProperty =
        BindableProperty.Create(
            propertyName: nameof(Stroke),
            returnType: typeof(Brush),
            declaringType: typeof(ComplexPathGeometry),
            defaultValue: Brush.Default,
            defaultValueCreator: null,
            validateValue: null,
            propertyChanging: null,
            propertyChanged: null,
            coerceValue: null,
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Starts at zero; a subclass can react to changes by rebuilding its path when the thickness
    /// affects the drawn outline.
    /// </summary>
    public static readonly BindableProperty StrokeThicknessProperty =
        BindableProperty.Create(
            propertyName: nameof(StrokeThickness),
            returnType: typeof(double),
            declaringType: typeof(ComplexPathGeometry),
            defaultValue: 0.0,
            defaultValueCreator: null,
            validateValue: null,
            propertyChanging: null,
            propertyChanged: null,
            coerceValue: null,
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Not bindable and assignable only inside subclasses; it holds null until one sets it.
    /// </summary>
    public Brush Fill { get; protected set; } = null!;

    public Brush Stroke
    {
        get => (Brush)GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }

    public double StrokeThickness
    {
        get => (double)GetValue(StrokeThicknessProperty);
        set => SetValue(StrokeThicknessProperty, value);
    }

    public override void CreateGeometry()
    {
        CreatePathGeometry();
    }

    public abstract void CreatePathGeometry();
}
