namespace GalriRa.UI.Dialogs;

[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class ModalTextDialog : global::GalriRa.UI.Dialogs.ModalDialogBase, global::GalriRa.UI.Dialogs.IModalTextDialog
{
    /// <summary>
    /// Builds the tree from ModalTextDialog.xaml. Its labels and buttons bind to this instance
    /// through x:Reference m_parent, so every bound property must live on this class or its base.
    /// </summary>
    public ModalTextDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Default mode is OneWay, so a binding set on ContentText without an explicit mode
    /// reads the value from the source and never writes back to it. Setting the property
    /// directly still updates the body label.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty ContentTextProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("ContentText", typeof(string), typeof(global::GalriRa.UI.Dialogs.ModalTextDialog), default(string), global::Microsoft.Maui.Controls.BindingMode.OneWay, (global::Microsoft.Maui.Controls.BindableProperty.ValidateValueDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.BindingPropertyChangedDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.BindingPropertyChangingDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.CoerceValueDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.CreateDefaultValueDelegate)null);

    public string ContentText
    {
        get
        {
            return (string)GetValue(ContentTextProperty);
        }
        set
        {
            SetValue(ContentTextProperty, value);
        }
    }

    /// <summary>
    /// Uses a OneWayToSource default binding mode. A null style leaves the body
    /// label with its default look.
    /// </summary>
    public static readonly global::Microsoft.Maui.Controls.BindableProperty ContentLabelStyleProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("ContentLabelStyle", typeof(global::Microsoft.Maui.Controls.Style), typeof(global::GalriRa.UI.Dialogs.ModalTextDialog), default(global::Microsoft.Maui.Controls.Style), global::Microsoft.Maui.Controls.BindingMode.OneWayToSource, (global::Microsoft.Maui.Controls.BindableProperty.ValidateValueDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.BindingPropertyChangedDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.BindingPropertyChangingDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.CoerceValueDelegate)null, (global::Microsoft.Maui.Controls.BindableProperty.CreateDefaultValueDelegate)null);

    public  global::Microsoft.Maui.Controls.Style ContentLabelStyle
    {
        get
        {
            return (global::Microsoft.Maui.Controls.Style)GetValue(ContentLabelStyleProperty);
        }
        set
        {
            SetValue(ContentLabelStyleProperty, value);
        }
    }
}
