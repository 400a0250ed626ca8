/*
 * A horizontally scrolling selector whose content sits in a stack layout inside a scroll view,
 * with left and right "show more" overlays that page the scroll view when tapped. The scroll
 * view's Scrolled event and the stack layout's PropertyChanged event both toggle the two overlays'
 * visibility. The constructor wires these handlers and Dispose unhooks them. Bindable properties
 * expose the data, templates, overlay placement and paging step for XAML binding.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System;
using System.Collections;

namespace GalriRa.UI.Controls;

public partial class StyledGroupSelector : AbsoluteLayout, IDisposable
{
    public static readonly BindableProperty ItemsSourceProperty
        = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(StyledGroupSelector));

    public static readonly BindableProperty ItemTemplateProperty
        = BindableProperty.Create(nameof(ItemTemplate), typeof(ControlTemplate), typeof(StyledGroupSelector));

    /// <summary>
    /// Two-way by default, so a selection made in the control flows back to the bound source.
    /// </summary>
    public static readonly BindableProperty SelectedItemProperty
        = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(StyledGroupSelector), defaultBindingMode: BindingMode.TwoWay);

    public static readonly BindableProperty ShowMoreLeftTemplateProperty
        = BindableProperty.Create(nameof(ShowMoreLeftTemplate), typeof(ControlTemplate), typeof(StyledGroupSelector));

    public static readonly BindableProperty ShowMoreRightTemplateProperty
        = BindableProperty.Create(nameof(ShowMoreRightTemplate), typeof(ControlTemplate), typeof(StyledGroupSelector));

    /// <summary>
    /// With AbsoluteLayoutFlags.All these bounds are proportional: the left strip starts at x 0,
    /// spans 10% of the width and the full height.
    /// </summary>
    public static readonly BindableProperty ShowMoreLeftLayoutBoundsProperty
        = BindableProperty.Create(nameof(ShowMoreLeftLayoutBounds), typeof(Rect), typeof(StyledGroupSelector), new Rect(0, 0, 0.1, 1));

    public static readonly BindableProperty ShowMoreLeftLayoutFlagsProperty
        = BindableProperty.Create(nameof(ShowMoreLeftLayoutFlags), typeof(AbsoluteLayoutFlags), typeof(StyledGroupSelector), defaultValue: AbsoluteLayoutFlags.All);

    /// <summary>
    /// Proportional x 1 anchors the strip to the right edge.
    /// </summary>
    public static readonly BindableProperty ShowMoreRightLayoutBoundsProperty
        = BindableProperty.Create(nameof(ShowMoreRightLayoutBounds), typeof(Rect), typeof(StyledGroupSelector), new Rect(1, 0, 0.1, 1));

    public static readonly BindableProperty ShowMoreRightLayoutFlagsProperty
        = BindableProperty.Create(nameof(ShowMoreRightLayoutFlags), typeof(AbsoluteLayoutFlags), typeof(StyledGroupSelector), defaultValue: AbsoluteLayoutFlags.All);

    /// <summary>
    /// Fraction of the visible width moved per overlay tap, clamped to 0 through 1 by the coercion
    /// below. For example, 1.5 becomes 1 and -0.2 becomes 0. The default of 1 pages by one full
    /// viewport.
    /// </summary>
    public static readonly BindableProperty ScrollPercentageProperty
        = BindableProperty.Create(nameof(ScrollPercentage), typeof(double), typeof(StyledGroupSelector), defaultValue: 1.0,
            coerceValue: (bindable, value) =>
            {
                var de = (double)value;
                de = Math.Max(0, de);
                de = Math.Min(1, de);
                return de;
            });

    public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public ControlTemplate ItemTemplate { get => (ControlTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

    public ControlTemplate ShowMoreLeftTemplate { get => (ControlTemplate)GetValue(ShowMoreLeftTemplateProperty); set => SetValue(ShowMoreLeftTemplateProperty, value); }
    public ControlTemplate ShowMoreRightTemplate { get => (ControlTemplate)GetValue(ShowMoreRightTemplateProperty); set => SetValue(ShowMoreRightTemplateProperty, value); }

    public Rect ShowMoreLeftLayoutBounds { get => (Rect)GetValue(ShowMoreLeftLayoutBoundsProperty); set => SetValue(ShowMoreLeftLayoutBoundsProperty, value); }

    public AbsoluteLayoutFlags ShowMoreLeftLayoutFlags { get => (AbsoluteLayoutFlags)GetValue(ShowMoreLeftLayoutFlagsProperty); set => SetValue(ShowMoreLeftLayoutFlagsProperty, value); }

    public Rect ShowMoreRightLayoutBounds { get => (Rect)GetValue(ShowMoreRightLayoutBoundsProperty); set => SetValue(ShowMoreRightLayoutBoundsProperty, value); }

    public AbsoluteLayoutFlags ShowMoreRightLayoutFlags { get => (AbsoluteLayoutFlags)GetValue(ShowMoreRightLayoutFlagsProperty); set => SetValue(ShowMoreRightLayoutFlagsProperty, value); }

    public double ScrollPercentage { get => (double)GetValue(ScrollPercentageProperty); set => SetValue(ScrollPercentageProperty, value); }

    public StyledGroupSelector()
    {
        InitializeComponent();

        var commandFactory = DependencyService.Resolve<Qualefen.Input.ICommandFactory>();

        // Tapping the left overlay scrolls back by Width times ScrollPercentage, animated. For
        // example, ScrollX 300, Width 200 and 0.5 target 200.
        m_showMoreLeft.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = commandFactory.Create(() => m_scrollView.ScrollToAsync(m_scrollView.ScrollX - m_scrollView.Width * ScrollPercentage, 0, true)),
        });

        m_showMoreRight.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = commandFactory.Create(() => m_scrollView.ScrollToAsync(m_scrollView.ScrollX + m_scrollView.Width * ScrollPercentage, 0, true)),
        });

        m_scrollView.Scrolled += ScrollView_Scrolled;
        m_stackLayout.PropertyChanged += StackLayout_PropertyChanged;

        // Uses this instance's Id as the radio group name, so radio buttons in the stack form one
        // group that differs between selectors.
        RadioButtonGroup.SetGroupName(m_stackLayout, Id.ToString());
    }

    private bool m_isDisposed;

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path does work. The flag makes repeat calls no-ops and stops handlers
    /// being removed twice.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            m_scrollView.Scrolled -= ScrollView_Scrolled;
            m_stackLayout.PropertyChanged -= StackLayout_PropertyChanged;
        }
    }

    /// <summary>
    /// The left overlay shows once the view has moved off the start.
    /// </summary>
    private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
    {
        m_showMoreLeft.IsVisible = e.ScrollX > 0;
        // The right overlay hides at the end of the scroll range. Floor lets a fractional
        // remainder count as the end: stack 450.6 and view 200 give 250, so ScrollX 250 hides it.
        m_showMoreRight.IsVisible = m_scrollView.ScrollX < Math.Floor(m_stackLayout.Width - m_scrollView.Width);
    }

    /// <summary>
    /// Runs on any stack layout property change, which includes width changes after items load or
    /// resize.
    /// </summary>
    private void StackLayout_PropertyChanged(object sender, EventArgs e)
    {
        m_showMoreLeft.IsVisible = m_scrollView.ScrollX > 0;
        // Unlike the Scrolled handler, this ignores the scroll offset and only checks whether
        // content overflows the viewport.
        m_showMoreRight.IsVisible = m_stackLayout.Width > m_scrollView.Width;
    }
}
