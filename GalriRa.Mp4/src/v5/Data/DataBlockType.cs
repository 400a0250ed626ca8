/*
 * One-byte tag that tells channel data blocks apart from event data blocks; no member has the
 * value zero.
 */
namespace GalriRa.Mp4.v5.Data;

public enum DataBlockType : byte
{
    Channel = 0x01,
    Event = 0x02,
}
