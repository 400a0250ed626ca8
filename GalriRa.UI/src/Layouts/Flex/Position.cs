/*
 * Item positioning, either relative, which is the zero default, or absolute.
 */
namespace GalriRa.UI.Layouts.Flex;

internal enum Position
{
    Relative,
    Absolute,
}
