/*
 * Marker for aperiodic channel blocks, adding nothing to IChannelBlock.
 */
namespace GalriRa.DataAccess.Data
{
    public interface IAperiodicChannelBlock : IChannelBlock
    {
    }
}
