/*
 * Block writer type that serializes periodic file channel blocks.
 */
namespace GalriRa.DataAccess.Data
{
    public interface IPeriodicChannelBlockWriter : IChannelBlockWriter<IPeriodicFileChannelBlock>
    {
    }
}
