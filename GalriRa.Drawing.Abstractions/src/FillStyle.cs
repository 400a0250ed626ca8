/*
 * Flags, so Fill | Stroke (value 3) asks for both fill and outline.
 */
using System;

namespace GalriRa.Drawing
{
    [Flags]
    public enum FillStyle
    {
        None = 0,
        Fill = 1,
        Stroke = 2,
    }
}
