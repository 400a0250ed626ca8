/*
 * Draws a horizontal stacked bar in an absolute layout, with an optional clip geometry. Each chart
 * item gets one StackedBarItemView placed left to right, and marker views created from templates
 * are appended after them. Assigning an item or marker group makes this chart its parent and calls
 * OnChartDataSourceChanged. That redraws at once when visible; otherwise it sets a flag that
 * OnPropertyChanged acts on when IsVisible becomes true. DrawChart reuses child views by index,
 * creates any that are missing and removes extras, so repeated draws keep the children in step
 * with the data.
 */
using GalriRa.UI.Converters;
using GalriRa.UI.Shapes;
using Qualefen.Sessions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace GalriRa.UI.Controls;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class StackedBar : AbsoluteLayout, IChart
{
    public StackedBar()
    {
        // Platform is checked once here. DrawChart uses it to move brush alpha into view opacity
        // on Android.
        m_runningAndroid = DependencyService.Resolve<IDeviceSession>()?.RuntimePlatform == DevicePlatform.Android.ToString();
    }

    private readonly bool m_runningAndroid;

    /// <summary>
    /// Set during DrawChart so that a size allocation arriving mid-draw does not start a nested
    /// draw.
    /// </summary>
    private bool m_isDrawing;

    /// <summary>
    /// Set when the data changed while the chart was hidden. It is cleared when the deferred redraw
    /// runs.
    /// </summary>
    private bool m_chartInvalidated;

    /// <summary>
    /// Item views kept in the same order as ChartItems.Items and reused by index on the next draw.
    /// </summary>
    private List<StackedBarItemView> m_stackedBarItemViews = new List<StackedBarItemView>();

    /// <summary>
    /// Marker views kept in the same order as ChartMarkerItems.Markers and reused by index.
    /// </summary>
    private List<View> m_markerViews = new List<View>();

    /// <summary>
    /// Holds the original alpha of each brush that DrawChart has made opaque, keyed by the brush
    /// itself, since the brush no longer carries that alpha.
    /// </summary>
    private readonly Dictionary<SolidColorBrush, double> m_originalBrushAlphas = new Dictionary<SolidColorBrush, double>();

    public ChartItemGroup ChartItems
    {
        get => (ChartItemGroup)GetValue(ChartItemsProperty);
        set => SetValue(ChartItemsProperty, value);
    }

    public ChartMarkerGroup ChartMarkerItems
    {
        get => (ChartMarkerGroup)GetValue(ChartMarkerItemsProperty);
        set => SetValue(ChartMarkerItemsProperty, value);
    }

    public ComplexGeometry? ComplexClip
    {
        get => (ComplexGeometry?)GetValue(ComplexClipProperty);
        set => SetValue(ComplexClipProperty, value);
    }

    public static readonly BindableProperty ChartItemsProperty = BindableProperty.Create(
        propertyName: nameof(ChartItems),
        returnType: typeof(ChartItemGroup),
        declaringType: typeof(StackedBar),
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            // The replaced group is detached so it stops pointing at this chart.
            var oldChartItemGroup = oldValue as ChartItemGroup;
            if (oldChartItemGroup is not null)
            {
                oldChartItemGroup.Parent = null;
            }

            ((ChartItemGroup)newValue).Parent = (IChart)bindable;

            ((IChart)bindable).OnChartItemsAdded(((ChartItemGroup)newValue).Items);
        },
        defaultValueCreator: (bindable) =>
        {
            // Each chart gets its own default group, already parented, rather than one shared
            // instance.
            return new ChartItemGroup { Parent = (IChart)bindable };
        });

    public static readonly BindableProperty ChartMarkerItemsProperty = BindableProperty.Create(
        propertyName: nameof(ChartMarkerItems),
        returnType: typeof(ChartMarkerGroup),
        declaringType: typeof(StackedBar),
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            var oldChartItemGroup = oldValue as ChartMarkerGroup;
            if (oldChartItemGroup is not null)
            {
                oldChartItemGroup.Parent = null;
            }

            ((ChartMarkerGroup)newValue).Parent = (IChart)bindable;

            ((IChart)bindable).OnChartMarkersAdded(((ChartMarkerGroup)newValue).Markers);
        },
        defaultValueCreator: (bindable) =>
        {
            return new ChartMarkerGroup { Parent = (IChart)bindable };
        });

    public static readonly BindableProperty ComplexClipProperty = BindableProperty.Create(
        propertyName: nameof(ComplexClip),
        returnType: typeof(ComplexGeometry),
        declaringType: typeof(StackedBar),
        propertyChanged: (bindable, _, _) =>
        {
            var stackedBar = (StackedBar)bindable;
            stackedBar.ConfigureComplexClip();
        });

    /// <summary>
    /// Additions are not drawn incrementally; any addition redraws the whole chart.
    /// </summary>
    public virtual void OnChartItemsAdded(IList<ChartItem> items)
    {
        OnChartDataSourceChanged();
    }

    public virtual void OnChartMarkersAdded(IList<ChartMarker> markers)
    {
        OnChartDataSourceChanged();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        if (m_isDrawing)
            return;

        ConfigureComplexClip();
        DrawChart();
    }

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == VisualElement.IsVisibleProperty.PropertyName
            && m_chartInvalidated
            && IsVisible)
        {
            m_chartInvalidated = false;
            OnChartDataSourceChanged();
        }
    }

    /// <summary>
    /// Initializes the bound geometry against this layout and uses its result as Clip. A null
    /// ComplexClip clears the clip.
    /// </summary>
    protected virtual void ConfigureComplexClip()
    {
        if (ComplexClip is null)
        {
            Clip = null;
        }
        else
        {
            // Clip the absolute layout
            ComplexClip.Initialize(this);
            ComplexClip.CreateGeometry();
            Clip = ComplexClip.Data;
        }
    }

    public virtual void DrawChart()
    {
        // Skips drawing while Width or Height is still negative, as before layout.
        if (Width < 0 || Height < 0)
        {
            return;
        }

        m_isDrawing = true;
        double parentWidth = 0;

        //determine the item width and set layout bounds for all chart items in the bar
        for (int i = 0; i < ChartItems.Items.Count; i++)
        {
            // isItemRemoval is true when a view already exists at this index and is reused.
            bool isItemRemoval = i < m_stackedBarItemViews.Count;
            ChartItem chartItem = ChartItems.Items[i];

            StackedBarItemViewValueConverter converter = new StackedBarItemViewValueConverter(this, chartItem.ComplexClip);
            // Item width comes from the converter for this chart, and each item is shifted left by
            // its index times Overlap. Example: widths 100 and 50 with Overlap 10 put item 0 at x
            // 0 and item 1 at x 90, because parentWidth adds full widths.
            var itemSize = (double)converter.Convert(chartItem?.ItemValue, typeof(double), null, System.Globalization.CultureInfo.InvariantCulture);

            // The overlap offset for this item
            var itemOffset = i * converter.Overlap;

            // Reuse the existing view for this item, otherwise instantiate a new one
            StackedBarItemView stackedBarItemView = isItemRemoval ?
                m_stackedBarItemViews[i] :
                new StackedBarItemView();
            
            if (m_runningAndroid)
            {
                // Android-specific workaround: the corner radius is not drawn when an item's color has an alpha of less than 255,
                // so the color is made opaque and the alpha is applied as the view's opacity instead.
                double originalAlpha = 1.0;
                SolidColorBrush? solidColorBrush = chartItem?.Background as SolidColorBrush;
                if (solidColorBrush is not null)
                {
                    // Example: a brush with alpha 0.5 stores 0.5, is made opaque, and the view
                    // gets Opacity 0.5. On the next draw the brush reads 1.0, so the stored 0.5 is
                    // used again. A brush never below 1.0 gives opacity 1.0.
                    originalAlpha = solidColorBrush.Color.Alpha;
                    if (originalAlpha < 1.0)
                        m_originalBrushAlphas[solidColorBrush] = originalAlpha;
                    else if (m_originalBrushAlphas.TryGetValue(solidColorBrush, out var storedAlpha))
                        originalAlpha = storedAlpha;
                    var currentColor = solidColorBrush.Color;
                    // This changes the bound brush itself. Its original alpha is kept so later
                    // redraws still apply it as opacity.
                    solidColorBrush.Color = Microsoft.Maui.Graphics.Color.FromRgb(currentColor.Red, currentColor.Green, currentColor.Blue);
                }
                stackedBarItemView.Opacity = originalAlpha;
            }

            // Setting the binding context makes StackedBarItemView bind its background and width
            // to this item.
            stackedBarItemView.BindingContext = chartItem;
            if (!isItemRemoval)
            {
                // Inserted at the current item-view count so that item views stay ahead of the
                // marker views, which are appended.
                Children.Insert(m_stackedBarItemViews.Count, stackedBarItemView);
                // HeightProportional makes the height of 1 below mean the full bar height, while x
                // and width stay absolute.
                SetLayoutFlags((IView)stackedBarItemView, AbsoluteLayoutFlags.HeightProportional);
                m_stackedBarItemViews.Add(stackedBarItemView);
            }
            SetLayoutBounds((IView)stackedBarItemView, new Rect(parentWidth - itemOffset, 0, itemSize, 1));
            stackedBarItemView.WidthRequest = itemSize;

            parentWidth += itemSize;
        }

        for (int i = 0; i < ChartMarkerItems.Markers.Count; i++)
        {
            bool isItemRemoval = i < m_markerViews.Count;
            ChartMarker marker = ChartMarkerItems.Markers[i];

            // Marker views not yet present are created from the marker's template.
            View markerView = isItemRemoval ? 
                m_markerViews[i] : 
                (View)marker.Template.CreateContent();

            // Centres the marker on its fractional position: MarkerValue 0.25 on a 400-wide bar
            // with a 10-wide marker gives left 95.
            double left = (marker.MarkerValue * Width) - (markerView.WidthRequest / 2);

            markerView.BindingContext = marker;
            if (!isItemRemoval)
            {
                Children.Add(markerView);
                SetLayoutFlags((IView)markerView, AbsoluteLayoutFlags.HeightProportional);
                m_markerViews.Add(markerView);
            }
            // Height = 0 isn't going to work with WidthRequest = -1
            SetLayoutBounds((IView)markerView, new Rect(left, 0, -1, 1));
        }

        // handle removed charts
        for (int i = ChartItems.Items.Count; i < m_stackedBarItemViews.Count; i++)
        {
            // Views beyond the current item count are removed from the layout and then from the
            // list.
            Children.Remove(m_stackedBarItemViews[i]);
        }
        m_stackedBarItemViews.RemoveRange(ChartItems.Items.Count, m_stackedBarItemViews.Count - ChartItems.Items.Count);

        // handle removed markers
        for (int i = ChartMarkerItems.Markers.Count; i < m_markerViews.Count; i++)
        {
            Children.Remove(m_markerViews[i]);
        }
        m_markerViews.RemoveRange(ChartMarkerItems.Markers.Count, m_markerViews.Count - ChartMarkerItems.Markers.Count);

        m_isDrawing = false;
    }

    /// <summary>
    /// Hidden charts defer drawing, and OnPropertyChanged redraws once IsVisible turns true.
    /// </summary>
    private void OnChartDataSourceChanged()
    {
        if (!IsVisible)
        {
            m_chartInvalidated = true;
        }
        else
        {
            ConfigureComplexClip();
            DrawChart();
        }
    }
}
