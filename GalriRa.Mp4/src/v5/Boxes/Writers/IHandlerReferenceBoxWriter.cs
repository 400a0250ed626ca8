using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="HandlerReferenceBoxWriter"/>, which writes a handler reference
/// box record (the generic layer's writer of the same name takes a handler type string instead).
/// </summary>
public interface IHandlerReferenceBoxWriter : IFullBoxWriter<HandlerReferenceBox>
{
}
