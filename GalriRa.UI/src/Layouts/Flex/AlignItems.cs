/*
 * Options for aligning items; numbering starts at one, so zero names no member.
 */
namespace GalriRa.UI.Layouts.Flex;

internal enum AlignItems
{
    Stretch = 1,
    Center,
    Start,
    End,
}
