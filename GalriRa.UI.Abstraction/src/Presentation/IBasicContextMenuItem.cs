namespace GalriRa.UI.Presentation
{
    /// <summary>
    /// A context menu item whose command runs an action given at creation.
    /// </summary>
    public interface IBasicContextMenuItem
        : IContextMenuItem
    {
    }
}
