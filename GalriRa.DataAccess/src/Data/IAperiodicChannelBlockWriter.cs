/*
 * Block writer type that serializes aperiodic file channel blocks.
 */
namespace GalriRa.DataAccess.Data
{
    public interface IAperiodicChannelBlockWriter : IChannelBlockWriter<IAperiodicFileChannelBlock>
    {
    }
}
