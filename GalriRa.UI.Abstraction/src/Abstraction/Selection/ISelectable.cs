/*
 * Item that an IExclusiveKey tells when it gains or loses selection.
 */
namespace GalriRa.UI.Abstraction.Selection
{
    public interface ISelectable
    {
        void Select(IExclusiveKey key);
        void Deselect(IExclusiveKey key);
    }
}
