namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// Represents a single data block
/// </summary>
public record DataBlock(DataBlockType Type)
{ }
