/*
 * Periodic channel writer that also exposes its channel properties and the next timestamp it
 * expects.
 */
using System;
using GalriRa.DataAccess;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data.Writers;

public interface IGalriRaChannelWriter : IPeriodicChannelWriter
{
    IChannelProperties ChannelProperties { get; }

    TimeSpan NextExpectedTimestamp { get; }
}
