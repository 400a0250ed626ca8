namespace GalriRa.Overlays
{
    /// <summary>
    /// Context of a preview, as built by <see cref="PreviewContextFactory"/>.
    /// </summary>
    public interface IPreviewContext
    {
    }
}
