/*
 * Contract for a named, versioned attachment that can be compared with other attachments.
 */
using System;

namespace GalriRa.Persistence.Documents
{
    public interface IAttachment : IEquatable<IAttachment>
    {
        string Name { get; }

        int Version { get; }
    }
}
