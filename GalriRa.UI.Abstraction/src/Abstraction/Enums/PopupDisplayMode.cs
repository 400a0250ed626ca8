/*
 * Bit flags for popup display options that can be combined; DefaultDisplay is the value with no
 * flag set.
 */
using System;

namespace GalriRa.UI.Abstraction.Enums
{
    [Flags]
    public enum PopupDisplayMode
    {
        DefaultDisplay = 0,
        ShowHeader = 1,
        UseCustomFooter = 2,
        HideFooter = 4,
        Dismissible = 8
    }
}
