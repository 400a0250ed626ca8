// Stand-in for Syncfusion.Maui.Popup.SfPopup (package not served): while open, the content built
// from ContentTemplate is shown in a bordered box on a modal page of the window, centred, at a
// given point or beside a view. Only the members the program uses.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Popup;

public class SfPopup : View
{
    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopup), false, BindingMode.TwoWay,
        propertyChanged: (bindable, _, newValue) => ((SfPopup)bindable).OnIsOpenChanged((bool)newValue));

    public static readonly BindableProperty StaysOpenProperty = BindableProperty.Create(nameof(StaysOpen), typeof(bool), typeof(SfPopup), false);

    public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(SfPopup), false);

    public static readonly BindableProperty ShowHeaderProperty = BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(SfPopup), true);

    public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(SfPopup), false);

    public static readonly BindableProperty AutoSizeModeProperty = BindableProperty.Create(nameof(AutoSizeMode), typeof(PopupAutoSizeMode), typeof(SfPopup), PopupAutoSizeMode.None);

    public static readonly BindableProperty IsFullScreenProperty = BindableProperty.Create(nameof(IsFullScreen), typeof(bool), typeof(SfPopup), false);

    public static readonly BindableProperty PopupStyleProperty = BindableProperty.Create(nameof(PopupStyle), typeof(PopupStyle), typeof(SfPopup),
        defaultValueCreator: _ => new PopupStyle());

    public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(SfPopup));

    private ContentPage? m_page;
    private Thickness m_position;
    private bool m_isPositioned;

    public event EventHandler? Closed;

    public bool IsOpen
    {
        get => (bool)GetValue(IsOpenProperty);
        set => SetValue(IsOpenProperty, value);
    }

    /// <summary>
    /// When false, a tap outside the popup closes it.
    /// </summary>
    public bool StaysOpen
    {
        get => (bool)GetValue(StaysOpenProperty);
        set => SetValue(StaysOpenProperty, value);
    }

    public bool ShowCloseButton
    {
        get => (bool)GetValue(ShowCloseButtonProperty);
        set => SetValue(ShowCloseButtonProperty, value);
    }

    public bool ShowHeader
    {
        get => (bool)GetValue(ShowHeaderProperty);
        set => SetValue(ShowHeaderProperty, value);
    }

    public bool ShowFooter
    {
        get => (bool)GetValue(ShowFooterProperty);
        set => SetValue(ShowFooterProperty, value);
    }

    /// <summary>
    /// None keeps WidthRequest and HeightRequest; Height sizes the height to the content, and
    /// Both the width too.
    /// </summary>
    public PopupAutoSizeMode AutoSizeMode
    {
        get => (PopupAutoSizeMode)GetValue(AutoSizeModeProperty);
        set => SetValue(AutoSizeModeProperty, value);
    }

    public bool IsFullScreen
    {
        get => (bool)GetValue(IsFullScreenProperty);
        set => SetValue(IsFullScreenProperty, value);
    }

    public PopupStyle PopupStyle
    {
        get => (PopupStyle)GetValue(PopupStyleProperty);
        set => SetValue(PopupStyleProperty, value);
    }

    public DataTemplate? ContentTemplate
    {
        get => (DataTemplate?)GetValue(ContentTemplateProperty);
        set => SetValue(ContentTemplateProperty, value);
    }

    /// <summary>
    /// Opens the popup in the centre of the window.
    /// </summary>
    public void Show()
    {
        m_isPositioned = false;
        IsOpen = true;
    }

    /// <summary>
    /// Opens the popup with its top left corner at the point, in window coordinates.
    /// </summary>
    public void Show(double x, double y)
    {
        m_position = new Thickness(x, y, 0, 0);
        m_isPositioned = true;
        IsOpen = true;
    }

    /// <summary>
    /// Opens the popup below, or to the right of, the view.
    /// </summary>
    public void ShowRelativeToView(View relativeView, PopupRelativePosition position)
    {
        double x = 0, y = 0;
        for (var element = relativeView as VisualElement; element != null; element = element.Parent as VisualElement)
        {
            x += element.X + element.TranslationX;
            y += element.Y + element.TranslationY;
        }
        if (relativeView != null)
        {
            if (position == PopupRelativePosition.AlignToRightOf)
                x += Math.Max(relativeView.Width, 0);
            else
                y += Math.Max(relativeView.Height, 0);
        }
        Show(x, y);
    }

    private void OnIsOpenChanged(bool isOpen)
    {
        if (isOpen)
            Open();
        else
            Close();
    }

    private void Open()
    {
        var navigation = Window?.Page?.Navigation ?? Application.Current?.Windows.FirstOrDefault()?.Page?.Navigation;
        m_page = CreatePage();
        navigation?.PushModalAsync(m_page, false);
    }

    private void Close()
    {
        var page = m_page;
        m_page = null;
        var navigation = page?.Window?.Page?.Navigation;
        if (page != null && navigation?.ModalStack.LastOrDefault() == page)
            navigation.PopModalAsync(false);
        Closed?.Invoke(this, EventArgs.Empty);
    }

    private ContentPage CreatePage()
    {
        var style = PopupStyle;
        var layout = new VerticalStackLayout();
        if (ShowHeader)
        {
            var header = new Grid { Background = style.HeaderBackground, MinimumHeightRequest = 40 };
            if (ShowCloseButton)
                header.Children.Add(new Button { Text = "\u2715", HorizontalOptions = LayoutOptions.End, Command = new Command(() => IsOpen = false) });
            layout.Children.Add(header);
        }
        if (ContentTemplate?.CreateContent() is View content)
        {
            // The content takes the popup's BindingContext once, when the page is built, so a
            // later change of the popup's binding context does not reach it. In Syncfusion's popup
            // the content follows the popup's binding context.
            content.BindingContext = BindingContext;
            layout.Children.Add(content);
        }
        // This footer is an empty band, whereas Syncfusion's popup footer holds its action
        // buttons.
        if (ShowFooter)
            layout.Children.Add(new Grid { Background = style.FooterBackground, MinimumHeightRequest = 40 });

        var autoSize = AutoSizeMode;
        var box = new Border
        {
            Content = layout,
            BackgroundColor = BackgroundColor,
            Stroke = style.Stroke,
            StrokeThickness = style.StrokeThickness,
            StrokeShape = new RoundRectangle { CornerRadius = style.CornerRadius },
            WidthRequest = IsFullScreen || autoSize == PopupAutoSizeMode.Both ? -1 : WidthRequest,
            HeightRequest = IsFullScreen || autoSize != PopupAutoSizeMode.None ? -1 : HeightRequest,
            HorizontalOptions = IsFullScreen ? LayoutOptions.Fill : m_isPositioned ? LayoutOptions.Start : LayoutOptions.Center,
            VerticalOptions = IsFullScreen ? LayoutOptions.Fill : m_isPositioned ? LayoutOptions.Start : LayoutOptions.Center,
            Margin = m_isPositioned && !IsFullScreen ? m_position : new Thickness(0),
        };

        // Behind the box, so that only a tap beside the popup lands on it.
        var outside = new BoxView { Color = Microsoft.Maui.Graphics.Colors.Transparent };
        outside.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(() =>
            {
                if (!StaysOpen)
                    IsOpen = false;
            }),
        });
        // The modal page and the area beside the box stay transparent, whereas Syncfusion's popup
        // dims the page behind it with an overlay by default.
        return new ContentPage { Content = new Grid { Children = { outside, box } }, BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent };
    }
}
