/*
 * Wraps a Syncfusion SfPopup so that one two-way Show flag drives the dialog. Setting Show opens
 * or closes the popup, and a close by the popup itself writes false back. Every change of Show
 * bumps an opening counter, and a timed close checks that counter before it acts. Border and
 * corner settings are copied into the popup's style.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Popup;

namespace GalriRa.UI.Layouts;

/// <summary>
/// The popup that shows a modal dialog: Show opens and closes it, and a Timeout, when set, closes
/// it that long after it opened. Header and footer only show when a template is set.
/// </summary>
public class ModalDialogLayout : SfPopup
{
    /// <summary>
    /// Two-way, so a close by the popup or by the timeout reaches the bound source. The callback
    /// runs only when the value actually changes.
    /// </summary>
    public static readonly BindableProperty ShowProperty = BindableProperty.Create(nameof(Show), typeof(bool), typeof(ModalDialogLayout), false, BindingMode.TwoWay,
        propertyChanged: (bindable, _, newValue) => ((ModalDialogLayout)bindable).OnShowChanged((bool)newValue));

    /// <summary>
    /// Read only when Show turns true, so changing it later leaves a pending close as it was. Null
    /// means no automatic close.
    /// </summary>
    public static readonly BindableProperty TimeoutProperty = BindableProperty.Create(nameof(Timeout), typeof(TimeSpan?), typeof(ModalDialogLayout));

    public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(ModalDialogLayout),
        propertyChanged: (bindable, _, newValue) => ((ModalDialogLayout)bindable).ShowHeader = newValue is not null);

    public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(ModalDialogLayout),
        propertyChanged: (bindable, _, newValue) => ((ModalDialogLayout)bindable).ShowFooter = newValue is not null);

    /// <summary>
    /// This and the two below copy into PopupStyle only when they change, so leaving a default in
    /// place leaves the popup's own style alone.
    /// </summary>
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(ModalDialogLayout), new CornerRadius(0),
        propertyChanged: (bindable, _, newValue) => ((ModalDialogLayout)bindable).PopupStyle.CornerRadius = (CornerRadius)newValue);

    public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(ModalDialogLayout), 0d,
        propertyChanged: (bindable, _, newValue) => ((ModalDialogLayout)bindable).PopupStyle.StrokeThickness = (double)newValue);

    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ModalDialogLayout),
        propertyChanged: (bindable, _, newValue) => ((ModalDialogLayout)bindable).PopupStyle.Stroke = (Color?)newValue);

    /// <summary>
    /// Counts the openings, so that the timeout of an earlier opening does not close a later one.
    /// </summary>
    private int m_openings;

    public ModalDialogLayout()
    {
        ShowHeader = false;
        ShowFooter = false;
        StaysOpen = true;
        AutoSizeMode = PopupAutoSizeMode.Both;
        // Keeps Show in step when the popup closes by itself, so a later Show = true is a real
        // change and opens it again.
        Closed += (_, _) => Show = false;
    }

    public bool Show
    {
        get => (bool)GetValue(ShowProperty);
        set => SetValue(ShowProperty, value);
    }

    public TimeSpan? Timeout
    {
        get => (TimeSpan?)GetValue(TimeoutProperty);
        set => SetValue(TimeoutProperty, value);
    }

    public DataTemplate? HeaderTemplate
    {
        get => (DataTemplate?)GetValue(HeaderTemplateProperty);
        set => SetValue(HeaderTemplateProperty, value);
    }

    public DataTemplate? FooterTemplate
    {
        get => (DataTemplate?)GetValue(FooterTemplateProperty);
        set => SetValue(FooterTemplateProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public double BorderThickness
    {
        get => (double)GetValue(BorderThicknessProperty);
        set => SetValue(BorderThicknessProperty, value);
    }

    public Color? BorderColor
    {
        get => (Color?)GetValue(BorderColorProperty);
        set => SetValue(BorderColorProperty, value);
    }

    private void OnShowChanged(bool show)
    {
        // Counted on close as well as on open. For example, with a Timeout of 5 s: open (1), close
        // at 2 s (2), reopen at 3 s (3). The first delay ends at 5 s, sees 1 ≠ 3 and does nothing;
        // the second closes the dialog at 8 s.
        int opening = ++m_openings;
        IsOpen = show;
        if (show && Timeout is TimeSpan timeout)
        {
            // Not awaited, so the change returns at once while the delay runs.
            _ = CloseAfterAsync(timeout, opening);
        }
    }

    private async Task CloseAfterAsync(TimeSpan timeout, int opening)
    {
        // ConfigureAwait(false) may resume off the UI thread, so the check and the close are
        // dispatched.
        await Task.Delay(timeout).ConfigureAwait(false);
        void Close()
        {
            if (opening == m_openings)
            {
                Show = false;
            }
        }
        if (Dispatcher is { } dispatcher)
        {
            dispatcher.Dispatch(Close);
        }
        else
        {
            // Without a dispatcher, the check and the close run on whichever thread the delay
            // resumed on.
            Close();
        }
    }
}
