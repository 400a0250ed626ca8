/*
 * Gives a modal dialog one child view; child elements placed inside the dialog in XAML are
 * assigned to ContentView because of the ContentProperty attribute.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Dialogs;

[ExcludeFromCodeCoverage]
[ContentProperty(nameof(ContentView))]
public partial class ModalDialog : ModalDialogBase
{
    /// <summary>
    /// The default is null, and one-way binding lets a source set the view but never writes changes
    /// back to it.
    /// </summary>
    public static readonly BindableProperty ContentViewProperty =
        BindableProperty.Create(
            nameof(ContentView),
            typeof(View),
            typeof(ModalDialog),
            default,
            BindingMode.OneWay);

    public ModalDialog()
    {
        InitializeComponent();
    }

    public View ContentView
    {
        get => (View)GetValue(ContentViewProperty);
        set => SetValue(ContentViewProperty, value);
    }
}
