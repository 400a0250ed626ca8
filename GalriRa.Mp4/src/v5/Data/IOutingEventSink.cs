using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// Creates an event sink bound to an outing.
/// </summary>
public delegate IOutingEventSink OutingEventSinkFactory(IOuting outing);

/// <summary>
/// Service interface of <see cref="OutingEventSink"/>.
/// </summary>
public interface IOutingEventSink : IDataBlockSink<EventDataBlock>
{
}
