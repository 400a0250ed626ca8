/*
 * Delegate that creates a preview context with no arguments.
 */
namespace GalriRa.Overlays
{
    public delegate IPreviewContext PreviewContextFactory();
}
