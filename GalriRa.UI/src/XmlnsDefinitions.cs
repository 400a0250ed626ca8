// The XAML namespaces under which the library's controls and dialogs are published.
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.welvetro.net/maui/controls", "GalriRa.UI.Controls")]
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.welvetro.net/maui/dialogs", "GalriRa.UI.Dialogs")]
