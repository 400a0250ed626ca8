/*
 * Delegate that builds a bit-field entry from display text, color and value.
 */
namespace Qualefen.Data
{
    public delegate IBitFieldEntry BitFieldEntryFactory(string text, string color, int value);
}
