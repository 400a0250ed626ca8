namespace GalriRa.Apex.Core.Pages;

using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public partial class ExportPage : ContentPage
{
}
