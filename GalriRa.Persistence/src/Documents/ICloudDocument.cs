/*
 * Cloud-side document identity: Guid id, UTC modification time, archive flag, owner and type.
 */
using System;

namespace GalriRa.Persistence.Documents
{
    public interface ICloudDocument : IIdentifiable<Guid>, ICanModify<DateTime>, ICanArchive
    {
        Guid UserId { get; }

        DocumentType DocumentType { get; }
    }
}
