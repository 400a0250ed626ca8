/*
 * Hands out typed channel writers through AddOrGet and stops them through StopWriters or
 * StopWritersAsync, each of which returns a sequence of strings. Instances come from
 * GalriRaChannelWriterRepositoryFactory, which creates one repository per outing.
 */
using GalriRa.DataAccess;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5.Telemetry;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v5.Data.Writers;

public interface IGalriRaChannelWriterRepository
{
    IGalriRaChannelWriter<T> AddOrGet<T>(
        IChannelDefinition channelDefinition, System.TimeSpan interval,
        IChannelProperties channelProperties)
        where T : struct;

    Task<IEnumerable<string>> StopWritersAsync(
        CancellationToken cancellationToken = default);

    IEnumerable<string> StopWriters(
        CancellationToken cancellationToken = default);
}
