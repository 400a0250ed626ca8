/*
 * Immutable source record with a tag string and a parsed Version, unlike the stored form, which
 * keeps the version as a string.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Geo.Tracks;

[ExcludeFromCodeCoverage]
public readonly record struct TrackSource(string SourceTag, Version Version);
