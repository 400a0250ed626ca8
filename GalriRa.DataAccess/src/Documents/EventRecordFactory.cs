using System;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IEventRecord"/>s.
    /// </summary>
    public delegate IEventRecord EventRecordFactory(IEventSource source, EventSeverity severity, TimeSpan timestamp, int priority, string message = null, IEnumerable<byte> information = null, IEnumerable<byte> data = null);
}
