/*
 * Shows one chart item as a content view whose Background and WidthRequest are bound to that item,
 * with an optional per-item clip. The width binding needs both a ChartItem context and a
 * VisualElement parent for its converter. It is therefore attempted when the binding context
 * changes and again when the parent is set, and completes on whichever comes last.
 */
using GalriRa.UI.Converters;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace GalriRa.UI.Controls;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class StackedBarItemView : ContentView
{
    public StackedBarItemView()
    {
    }

    private ChartItem? ChartItemBindingContext => BindingContext as ChartItem;

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // A context that is not a ChartItem leaves the existing bindings untouched.
        if (ChartItemBindingContext is null)
            return;

        SetBinding(VisualElement.BackgroundProperty, new Binding(ChartItem.BackgroundProperty.PropertyName, source: ChartItemBindingContext));
        SetWidthBinding();
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        SetWidthBinding();
    }

    private void SetWidthBinding()
    {
        if (ChartItemBindingContext is null || Parent is not VisualElement parentVisualElement)
            return;

        SetBinding(
            WidthRequestProperty,
            new Binding(
                ChartItem.ItemValueProperty.PropertyName,
                source: ChartItemBindingContext,
                converter: new StackedBarItemViewValueConverter(parentVisualElement, ChartItemBindingContext.ComplexClip)));
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // The item's clip geometry is rebuilt on each new size so that it matches the allocated
        // bounds.
        if (ChartItemBindingContext?.ComplexClip is not null)
        {
            ChartItemBindingContext.ComplexClip.Initialize(this);
            ChartItemBindingContext.ComplexClip.CreateGeometry();
            Clip = ChartItemBindingContext.ComplexClip.Data;
        }
    }
}
