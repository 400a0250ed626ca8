namespace GalriRa.UI.Presentation
{
    /// <summary>
    /// A bottom sheet menu item whose command runs an action given at creation.
    /// </summary>
    public interface IBasicBottomSheetMenuItem
        : IBottomSheetMenuItem
    {
    }
}
