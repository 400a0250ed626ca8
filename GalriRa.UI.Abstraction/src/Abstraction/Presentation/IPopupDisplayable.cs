/*
 * Popup content exposing the commands bound to its accept and decline actions.
 */
using Qualefen.Input;

namespace GalriRa.UI.Abstraction.Presentation
{
    public interface IPopupDisplayable
    {
        ICommand AcceptCommand { get; }

        ICommand DeclineCommand { get; }
    }
}
