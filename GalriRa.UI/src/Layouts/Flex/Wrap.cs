/*
 * Wrapping mode: no wrap, which is the zero default, normal wrap, or reversed wrap.
 */
namespace GalriRa.UI.Layouts.Flex;

internal enum Wrap
{
    NoWrap,
    Wrap,
    WrapReverse,
}
