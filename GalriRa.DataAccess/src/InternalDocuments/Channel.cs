using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored form of a channel definition; Interval is in ticks.
/// </summary>
public class Channel
{
    public string Tag { get; set; }

    public DataType RawDataType { get; set; }

    public DataType DisplayDataType { get; set; }

    public double Gain { get; set; }

    public double Offset { get; set; }

    public ChannelType ChannelType { get; set; }

    /// <summary>
    /// Quantity and storage value of the old unit scheme; a stored UnitTag takes precedence.
    /// </summary>
    public Quantity Quantity { get; set; }

    public int UnitStorageValue { get; set; }

    public string UnitTag { get; set; }

    public long Interval { get; set; }

    public InterpolationMode InterpolationMode { get; set; }

    public int Version { get; set; }
}
