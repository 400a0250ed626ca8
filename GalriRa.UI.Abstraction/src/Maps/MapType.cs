/*
 * Base map styles: street, satellite, or hybrid.
 */
namespace GalriRa.UI.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
