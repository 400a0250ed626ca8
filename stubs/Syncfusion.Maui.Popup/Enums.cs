// Stand-in for the Syncfusion.Maui.Popup enumerations (package not served) that the program uses.
namespace Syncfusion.Maui.Popup;

public enum PopupAutoSizeMode
{
    None,
    Height,
    Both
}

public enum PopupRelativePosition
{
    AlignBottom,
    AlignToRightOf
}
