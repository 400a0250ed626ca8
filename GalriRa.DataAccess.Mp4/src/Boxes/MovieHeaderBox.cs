using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes
{

/// <summary>
/// Movie header Box
///
/// Field      	Type    	Description
/// creation_time   uint(32) 	creation time of the presentation (in seconds since midnight, Jan. 1, 1904, in UTC time)
/// modification_time   uint(32) 	most recent time the presentation was modified (in seconds since midnight, Jan. 1, 1904, in UTC time)
/// timescale   uint(32) 	The number of time units that pass in one second.
/// duration     uint(32)	Duration is a integer that declares length of the presentation (in the indicated timescale). This property is derived from the presentation’s tracks: the value of this field corresponds to the duration of the longest track in the presentation.
/// rate      16.16 number 	Preferred rate: 1.0 (0x00010000) is normal forward playback
/// volume      8.8 number 	Preferred playback volume. 1.0 (0x0100) is full volume.
/// reserved = 0    ,4 byte
/// matrix             int32[9] 	Provides a transformation matrix for the video; (u, v, w) are restricted here to (0, 0, 1), hex values (0, 0, 0x40000000).
/// reserved = 0 	6*4 bytes
/// next_track_ID  	unit(32) 	Non-zero integer that indicates a value to use for the track ID of the next track to be added to this presentation. Zero is not a valid track ID value. The value of next_track_ID shall be larger than the largest track-ID in use. If this value is equal to all 1s (32-bit maxint), and a new media track is to be added, then a search must be made in the file for an unused track identifier
/// </summary>
[ExcludeFromCodeCoverage]
public record MovieHeaderBox : FullBox
{
    /// <summary>
    /// The type string "mvhd" is fixed by the base call, so it cannot be set by callers. Time
    /// fields are ulong so both the 32-bit and 64-bit field widths fit.
    /// </summary>
    public MovieHeaderBox(
        IReadOnlyList<byte> Flags,
        byte Version,
        ulong CreationTime,
        ulong ModificationTime,
        ulong Timescale,
        ulong Duration,
        double Rate,
        double Volume,
        IReadOnlyList<int> Matrix,
        uint NextTrackID)
        : base("mvhd", Flags, Version)
    {
        this.CreationTime = CreationTime;
        this.ModificationTime = ModificationTime;
        this.Timescale = Timescale;
        this.Duration = Duration;
        this.Rate = Rate;
        this.Volume = Volume;
        this.Matrix = Matrix;
        this.NextTrackID = NextTrackID;
    }

    public ulong CreationTime { get; init; }

    public ulong ModificationTime { get; init; }

    public ulong Timescale { get; init; }

    public ulong Duration { get; init; }

    /// <summary>
    /// Holds the 16.16 fixed-point rate already converted, so 0x00010000 is stored as 1.0.
    /// </summary>
    public double Rate { get; init; }

    /// <summary>
    /// Holds the 8.8 fixed-point volume already converted, so 0x0100 is stored as 1.0.
    /// </summary>
    public double Volume { get; init; }

    /// <summary>
    /// Expected to hold the nine int32 matrix entries. Its length is not checked here.
    /// </summary>
    public IReadOnlyList<int> Matrix { get; init; }

    /// <summary>
    /// Zero is not a valid track ID. All 1s means a free ID must be searched for before a track is
    /// added.
    /// </summary>
    public uint NextTrackID { get; init; }

    /// <summary>
    /// Truncates to the low 32 bits. A timescale above uint.MaxValue wraps silently instead of
    /// throwing. For example, 0x1_0000_0258 becomes 600.
    /// </summary>
    public uint IntTimescale => (uint)Timescale;

    /// <summary>
    /// Output order matches the constructor, with the inherited Flags and Version first. Keep both
    /// in sync when adding fields.
    /// </summary>
    public void Deconstruct(
        out IReadOnlyList<byte> Flags,
        out byte Version,
        out ulong CreationTime,
        out ulong ModificationTime,
        out ulong Timescale,
        out ulong Duration,
        out double Rate,
        out double Volume,
        out IReadOnlyList<int> Matrix,
        out uint NextTrackID)
    {
        Flags = this.Flags;
        Version = this.Version;
        CreationTime = this.CreationTime;
        ModificationTime = this.ModificationTime;
        Timescale = this.Timescale;
        Duration = this.Duration;
        Rate = this.Rate;
        Volume = this.Volume;
        Matrix = this.Matrix;
        NextTrackID = this.NextTrackID;
    }

    }
}
