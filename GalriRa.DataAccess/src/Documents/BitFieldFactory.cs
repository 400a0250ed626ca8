using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IBitField"/>s.
    /// </summary>
    public delegate IBitField BitFieldFactory(string tag, IBitFieldEntry defaultEntry, IReadOnlyList<IBitFieldEntry> bitFieldEntries);
}
