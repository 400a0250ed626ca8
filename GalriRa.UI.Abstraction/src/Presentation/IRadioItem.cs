/*
 * One option in a radio setting, with its label, the value it wraps, and a selected flag.
 */
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
    public interface IRadioItem
    {
        IRadioSetting Setting { get; }

        string DisplayName { get; }

        object Item { get; }

        bool IsSelected { get; set; }
    }
}
