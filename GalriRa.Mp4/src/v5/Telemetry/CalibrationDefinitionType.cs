/*
 * One-byte tag that selects numeric or bit-field calibration; no member has the value zero.
 */
namespace GalriRa.Mp4.v5.Telemetry;

public enum CalibrationDefinitionType : byte
{
    Numeric = 0x01,
    BitField = 0x2,
}
