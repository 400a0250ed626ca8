/*
 * Lists a static height mode and a dynamic height mode.
 */
namespace GalriRa.UI.Controls;

public enum HeightMode
{
    Static,
    Dynamic
}
