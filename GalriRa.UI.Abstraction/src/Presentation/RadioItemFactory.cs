/*
 * Delegate creating a radio item for a setting; the item is unselected unless isSelected is
 * passed.
 */
namespace GalriRa.UI.Presentation
{
    public delegate IRadioItem RadioItemFactory(
        IRadioSetting setting,
        string displayName,
        object item,
        bool isSelected = false);
}
