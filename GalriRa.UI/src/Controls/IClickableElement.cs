/*
 * Lets callers raise an element's clicked, pressed and released notifications.
 */
namespace GalriRa.UI.Controls;

public interface IClickableElement
{
    void SendClicked();
    void SendPressed();
    void SendReleased();
}
