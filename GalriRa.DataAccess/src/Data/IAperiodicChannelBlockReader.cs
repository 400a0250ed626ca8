/*
 * Block reader type that yields aperiodic file channel blocks.
 */
namespace GalriRa.DataAccess.Data
{
    public interface IAperiodicChannelBlockReader : IChannelBlockReader<IAperiodicFileChannelBlock>
    {
    }
}
