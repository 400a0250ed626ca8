/*
 * Base menu entry: a title and the command it runs.
 */
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
    public interface IMenuItem
    {
        string Title { get; }

        ICommand Command { get; }
    }
}
