namespace GalriRa.Apex.Core.Pages;

using System.Diagnostics.CodeAnalysis;

public partial class ExportPage : ContentPage
{
}
