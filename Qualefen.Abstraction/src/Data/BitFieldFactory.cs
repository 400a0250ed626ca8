/*
 * Delegate that builds a bit field from names, mask, entries and default entry.
 */
using System.Collections.Generic;

namespace Qualefen.Data
{
    public delegate IBitField BitFieldFactory(string name, string abbreviation, int mask,
        List<IBitFieldEntry> entries, IBitFieldEntry defaultEntry);
}
