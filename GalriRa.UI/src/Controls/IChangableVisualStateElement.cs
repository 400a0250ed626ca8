/*
 * Exposes a single internal hook that changes an element's visual state.
 */
namespace GalriRa.UI.Controls;

public interface IChangableVisualStateElement
{
    void ChangeVisualStateInternal();
}
