/*
 * A window whose only code loads its markup-defined content through InitializeComponent.
 */
using GalriRa.Apex.Core.Pages.DeveloperTesting;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CA1416

namespace GalriRa.Apex.Core.Windows;

[ExcludeFromCodeCoverage]
public partial class TestingWindow : Window
{
    public TestingWindow()
    {
        InitializeComponent();
    }
}

#pragma warning restore CA1416
