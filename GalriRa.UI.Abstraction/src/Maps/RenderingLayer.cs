/*
 * Named layers for map shapes: Recessed, Default, Elevated and Top.
 */
namespace GalriRa.UI.Maps
{
    public enum RenderingLayer
    {
        Recessed,
        Default,
        Elevated,
        Top
    }
}
