/*
 * Block reader type that yields periodic file channel blocks.
 */
namespace GalriRa.DataAccess.Data
{
    public interface IPeriodicChannelBlockReader : IChannelBlockReader<IPeriodicFileChannelBlock>
    {
    }
}
