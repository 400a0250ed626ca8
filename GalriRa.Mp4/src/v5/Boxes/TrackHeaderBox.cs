/*
 * Immutable model of a "tkhd" full box that carries a version and flags, along with creation and
 * modification times, a track id, a duration, an audio marker and a width and height.
 */
using GalriRa.DataAccess.Mp4.Boxes;

using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record TrackHeaderBox(
            ulong CreationTime,
            ulong ModificationTime,
            uint TrackID,
            ulong Duration,
            bool TrackIsAudio, 
            uint Width,
            uint Height,            
            IReadOnlyList<byte> Flags,
            byte Version)
        : FullBox("tkhd", Flags, Version);
}
