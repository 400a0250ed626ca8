/*
 * Aperiodic channel block that is also a file channel block.
 */
namespace GalriRa.DataAccess.Data
{
    public interface IAperiodicFileChannelBlock : IFileChannelBlock, IAperiodicChannelBlock
    {
    }
}
