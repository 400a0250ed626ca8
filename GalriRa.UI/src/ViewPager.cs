using System.Diagnostics.CodeAnalysis;
using Microsoft.UI.Xaml.Controls;

namespace GalriRa.UI;

/// <summary>
/// Placeholder page viewer on Windows, where paging is not supported.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class ViewPager : TextBox
{
    private readonly GalriRa.UI.Controls.ViewPager m_control;

    public ViewPager(GalriRa.UI.Controls.ViewPager control)
    {
        m_control = control;
        // The TextBox shows only this notice; no pages of the control are displayed.
        Text = "Not implemented on Windows";
    }
}
