/*
 * Persistence document shapes for a track. Track holds name, description, flags, sources and one
 * TrackDefinition, which in turn holds length, direction, bounding and center points, markers and
 * segments of points. Type tags are kept as strings, and older integer type fields remain marked
 * obsolete beside them. Every list property starts as an empty list, so a newly created document
 * has no null list unless one is assigned.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.Geo.Persistence.InternalDocuments;

public class Track : DocumentBase
{
    public string Name { get; set; }

    public string Description { get; set; }

    public long CreatedTime { get; set; }

    public int Flags { get; set; }

    public TrackDefinition TrackDefinition { get; set; }

    public List<TrackSource> TrackSources { get; set; } = new();

    public bool IsFavourite { get; set; }
}

/// <summary>
/// Stores only latitude and longitude, so altitude is not kept in these documents.
/// </summary>
public class GpsPoint
{
    public double Latitude { get; set; }

    public double Longitude { get; set; }
}

public class TrackDefinition
{
    [Obsolete("Use TrackTypeTag instead.")]
    public int TrackType { get; set; }

    /// <summary>
    /// Nullable, unlike the marker and segment tag strings.
    /// </summary>
    public string? TrackTypeTag { get; set; }

    public int TrackDirection { get; set; }

    public double Length { get; set; }

    public GpsPoint MinimumPoint { get; set; }

    public GpsPoint MaximumPoint { get; set; }

    public GpsPoint CenterPoint { get; set; }

    public List<TrackMarker> Markers { get; set; } = new();

    public List<TrackSegment> Segments { get; set; } = new();
}

public class TrackMarker
{
    [Obsolete("Use TrackMarkerTypeTag instead.")]
    public int TrackMarkerType { get; set; }

    public string TrackMarkerTypeTag { get; set; }

    public GpsPoint Left { get; set; }

    public GpsPoint Right { get; set; }
}

public class TrackSegment
{
    public string Name { get; set; }

    [Obsolete("Use TrackSegmentTypeTag instead.")]
    public int TrackSegmentType { get; set; }

    public string TrackSegmentTypeTag { get; set; }

    public List<TrackPoint> Points { get; set; } = new();
}

public class TrackPoint
{
    public GpsPoint GpsPoint { get; set; }

    public double Heading { get; set; }

    public double Distance { get; set; }

    /// <summary>
    /// Nullable byte: a count from 0 to 255, or null when absent.
    /// </summary>
    public byte? NumberOfSatellites { get; set; }
}
