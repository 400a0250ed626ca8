/*
 * Flags, so Bold | Italic (value 3) asks for a bold italic font.
 */
using System;

namespace GalriRa.Drawing
{
    [Flags]
    public enum FontStyle
    {
        None = 0,
        Bold = 1,
        Italic = 2,
    }
}
