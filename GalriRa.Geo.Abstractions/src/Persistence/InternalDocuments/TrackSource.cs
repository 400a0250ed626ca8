/*
 * Stored track source, keeping both the tag and the version as plain strings.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Geo.Persistence.InternalDocuments;

public class TrackSource
{
    public string SourceTag { get; set; }

    public string Version { get; set; }
}
