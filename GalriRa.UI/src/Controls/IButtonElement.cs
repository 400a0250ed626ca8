/*
 * Adds a pressed state and upward propagation of click, press and release to the command element
 * contract, and hides the interface from editor completion.
 */
using System.ComponentModel;

namespace GalriRa.UI.Controls;

[EditorBrowsable(EditorBrowsableState.Never)]
public interface IButtonElement : ICommandElement
{
    bool IsPressed { get; }
    void PropagateUpClicked();
    void PropagateUpPressed();
    void PropagateUpReleased();
    void SetIsPressed(bool isPressed);
}
