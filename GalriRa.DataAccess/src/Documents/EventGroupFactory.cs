using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IEventGroup"/>s.
    /// </summary>
    public delegate IEventGroup EventGroupFactory(string tag, int id, string name, IEnumerable<IEventRecord> events);
}
