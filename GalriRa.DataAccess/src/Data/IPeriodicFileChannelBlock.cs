/*
 * Periodic channel block that is also a file channel block.
 */
namespace GalriRa.DataAccess.Data
{
    public interface IPeriodicFileChannelBlock : IFileChannelBlock, IPeriodicChannelBlock
    {
    }
}
