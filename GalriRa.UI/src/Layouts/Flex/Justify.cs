/*
 * Justification options; numbering starts at two, so zero and one name no member.
 */
namespace GalriRa.UI.Layouts.Flex;

internal enum Justify
{
    Center = 2,
    Start,
    End,
    SpaceBetween,
    SpaceAround,
    SpaceEvenly,
}
