using Microsoft.Maui.Controls;

namespace GalriRa.UI.Windowing;

/// <summary>
/// A window shown modally over another window of the application; the platform handler reads
/// the parent's index and whether closing is disabled.
/// </summary>
public class ModalWindow : Window
{
    public ModalWindow(Page page) : base(page)
    {
    }

    /// <summary>
    /// Index of the parent window in the application's windows; -1 for none.
    /// </summary>
    public int TargetParentIndex { get; set; } = -1;

    public bool DisableClose { get; set; }
}
