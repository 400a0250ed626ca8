/*
 * Shows a progress display inside a Syncfusion popup whose visibility follows the bindable Show
 * property. The constructor builds the popup once, styles it from the view's BackgroundColor,
 * fills it from the ModalProgressIndicatorTemplate resource and subscribes to its Closed event.
 * Setting Show to true opens the popup and setting it to false closes it. A Closed event writes
 * false back into Show, so the property and the popup stay in step. Dispose removes the Closed
 * subscription, and this class's code never reads the remaining bindable properties.
 */
using Microsoft.Maui.Controls.Xaml;


namespace GalriRa.UI.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Converters;
using Qualefen.Input;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Popup;

[XamlCompilation(XamlCompilationOptions.Compile)]
[ExcludeFromCodeCoverage]
public partial class ModalProgressIndicator : ContentView, IModalProgressIndicator, IDisposable, IShowable
{
    #region --- Bindable Properties ---
    /// <summary>
    /// Bindable Property for showing or hiding the popup
    /// </summary>
    public static readonly BindableProperty ShowProperty = BindableProperty.Create(nameof(Show),
        typeof(bool), typeof(ModalProgressIndicator), default(bool), propertyChanged: OnShowPropertyChanged);


    /// <summary>
    /// Bindable Property for the indeterminate state
    /// </summary>
    public static readonly BindableProperty IsIndeterminateProperty = BindableProperty.Create(nameof(IsIndeterminate),
        typeof(bool), typeof(ModalProgressIndicator), default(bool), BindingMode.TwoWay);


    /// <summary>
    /// Bindable Property for the progress value
    /// </summary>
    public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress),
        typeof(double), typeof(ModalProgressIndicator), default(double), BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property for Track Background Color
    /// </summary>
    public static readonly BindableProperty TrackBackgroundColorProperty = BindableProperty.Create(nameof(TrackBackgroundColor),
        typeof(Color), typeof(ModalProgressIndicator), Colors.CornflowerBlue, BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property for Track Progress Color
    /// </summary>
    public static readonly BindableProperty TrackProgressColorProperty = BindableProperty.Create(nameof(TrackProgressColor),
        typeof(Color), typeof(ModalProgressIndicator), Colors.Black, BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property for Progress Indicator Animation Duration
    /// </summary>
    public static readonly BindableProperty TrackAnimationDurationProperty = BindableProperty.Create(nameof(TrackAnimationDuration),
        typeof(int), typeof(ModalProgressIndicator), default(int), BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property for Progress Indicator Color
    /// </summary>
    public static readonly BindableProperty ProgressColorProperty = BindableProperty.Create(nameof(ProgressColor),
        typeof(Color), typeof(ModalProgressIndicator), Colors.Black, BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property of Description Text
    /// </summary>
    public static readonly BindableProperty ProgressDescriptionProperty = BindableProperty.Create(nameof(ProgressDescription),
        typeof(string), typeof(ModalProgressIndicator), default(string), BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property for Description Color
    /// </summary>
    public static readonly BindableProperty ProgressDescriptionColorProperty = BindableProperty.Create(nameof(ProgressDescriptionColor),
        typeof(Color), typeof(ModalProgressIndicator), Colors.Black, BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property for Cancel Text
    /// </summary>
    public static readonly BindableProperty CancelTextProperty = BindableProperty.Create(nameof(CancelText),
        typeof(string), typeof(ModalProgressIndicator), GalriRa.UI.Resources.ModalProgressIndicator_Cancel, BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property for Cancel Text Color
    /// </summary>
    public static readonly BindableProperty CancelTextColorProperty = BindableProperty.Create(nameof(CancelTextColor),
        typeof(Color), typeof(ModalProgressIndicator), Colors.Black, BindingMode.TwoWay);

    /// <summary>
    /// Bindable Property Cancel Command
    /// </summary>
    public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create(nameof(CancelCommand),
        typeof(ICommand), typeof(ModalProgressIndicator), default(ICommand), BindingMode.TwoWay);
    #endregion

    /// <summary>
    /// Set by the first Dispose(true), so the unsubscription runs at most once.
    /// </summary>
    private bool m_isDisposed;
    /// <summary>
    /// Created in the constructor and kept for the view's lifetime; nothing in this class sets it
    /// back to null.
    /// </summary>
    private SfPopup? m_popup;

    public ModalProgressIndicator() : base()
    {
        // Must run before the popup is built, because the content template is looked up in
        // Resources, which the XAML loading fills in.
        InitializeComponent();

        // BackgroundColor and BindingContext are read once here, so the popup gets their values as
        // of construction; this code does not forward later changes to the popup.
        var popupStyle = new PopupStyle
        {
            FooterBackground = BackgroundColor,
            HeaderBackground = BackgroundColor,
            StrokeThickness = 0,
            CornerRadius = 5,
        };

        // StaysOpen keeps the popup open on taps outside it, and with no header, footer or close
        // button, closing is left to code that sets Show to false.
        m_popup = new SfPopup
        {
            StaysOpen = true,
            ShowCloseButton = false,
            VerticalOptions = LayoutOptions.Center,
            IsFullScreen = false,
            PopupStyle = popupStyle,
            ShowFooter = false,
            ShowHeader = false,
            BackgroundColor = BackgroundColor,
            ContentTemplate = (DataTemplate)Resources["ModalProgressIndicatorTemplate"],
            BindingContext = BindingContext
        };
        // Lets a close from any source reset Show to false; Dispose removes this subscription
        // again.
        m_popup.Closed += m_menu_Closed;
    }

    /// <summary>
    /// Releases the popup event subscription
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // ### just do it once
        if ((disposing) && (!m_isDisposed))
        {
            // Set before unsubscribing, so a second call skips the whole block.
            m_isDisposed = true;
            if (m_popup != null)
            {
                m_popup.Closed -= m_menu_Closed;
            }
        }
    }

    public new void Dispose()
    {
        // ### don't change this
        Dispose(true);
        // Dispose(true) takes the disposing path; this class has no finalizer, so a call with
        // disposing set to false would do nothing.
        GC.SuppressFinalize(this);
    }

    #region --- Public Properties ---
    /// <summary>
    /// Drives the popup through OnShowPropertyChanged; its binding uses the default mode, while
    /// every other property here is TwoWay.
    /// </summary>
    public bool Show
    {
        get => (bool)GetValue(ShowProperty);
        set => SetValue(ShowProperty, value);
    }

    public bool IsIndeterminate
    {
        get => (bool)GetValue(IsIndeterminateProperty);
        set => SetValue(IsIndeterminateProperty, value);

    }
    public double Progress
    {
        get => (double)GetValue(ProgressProperty);
        set => SetValue(ProgressProperty, value);
    }

    [TypeConverter(typeof(ColorConverter))]
    public Color TrackBackgroundColor
    {
        get => (Color)GetValue(TrackBackgroundColorProperty);
        set => SetValue(TrackBackgroundColorProperty, value);
    }

    [TypeConverter(typeof(ColorConverter))]
    public Color TrackProgressColor
    {
        get => (Color)GetValue(TrackProgressColorProperty);
        set => SetValue(TrackProgressColorProperty, value);
    }

    /// <summary>
    /// Defaults to 0 when nothing is bound or set.
    /// </summary>
    public int TrackAnimationDuration
    {
        get => (int)GetValue(TrackAnimationDurationProperty);
        set => SetValue(TrackAnimationDurationProperty, value);
    }

    [TypeConverter(typeof(ColorConverter))]
    public Color ProgressColor
    {
        get => (Color)GetValue(ProgressColorProperty);
        set => SetValue(ProgressColorProperty, value);
    }

    public string? ProgressDescription
    {
        get => (string?)GetValue(ProgressDescriptionProperty);
        set => SetValue(ProgressDescriptionProperty, value);
    }

    [TypeConverter(typeof(ColorConverter))]
    public Color ProgressDescriptionColor
    {
        get => (Color)GetValue(ProgressDescriptionColorProperty);
        set => SetValue(ProgressDescriptionColorProperty, value);
    }

    /// <summary>
    /// Defaults to the localized ModalProgressIndicator_Cancel resource string rather than null.
    /// </summary>
    public string CancelText
    {
        get => (string)GetValue(CancelTextProperty);
        set => SetValue(CancelTextProperty, value);
    }

    [TypeConverter(typeof(ColorConverter))]
    public Color CancelTextColor
    {
        get => (Color)GetValue(CancelTextColorProperty);
        set => SetValue(CancelTextColorProperty, value);
    }


    /// <summary>
    /// Null by default; nothing in this class executes it, it is only held for binding.
    /// </summary>
    public ICommand? CancelCommand
    {
        get => (ICommand?)GetValue(CancelCommandProperty);
        set => SetValue(CancelCommandProperty, value);
    }

    #endregion

    #region --- Private Methods ---
    /// <summary>
    /// Called only when Show's value actually changes, so writing the same value again does not
    /// reach this method.
    /// </summary>
    private static void OnShowPropertyChanged(BindableObject bindable, object __, object newValue)
    {
        // Ignores any other bindable or a value that is not a bool, so nothing happens in those
        // cases.
        if ((bindable is ModalProgressIndicator control) && newValue is bool status)
        {
            if (status == true)
            {
                // For example, binding Show from false to true lands here and opens the popup.
                control.m_popup.Show();
            }
            else
            {
                if (control.m_popup != null)
                {
                    // Closing through IsOpen may raise Closed, whose handler sets Show to false
                    // again; Show is already false, so no second change callback follows.
                    control.m_popup.IsOpen = false;
                }
            }
        }
    }

    private void m_menu_Closed(object? sender, EventArgs e)
    {
        // Keeps Show in step with the popup. If the popup closed while Show was true, this is a
        // real change to false, and OnShowPropertyChanged then sets IsOpen to false on the already
        // closed popup.
        Show = false;
    }
    #endregion
}
