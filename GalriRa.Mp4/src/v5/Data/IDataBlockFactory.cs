/*
 * Builds one data block of the declared DataBlockType from a stream, stamped with the given
 * timestamp.
 */
using Qualefen.IO;
using System;
using System.Threading;

namespace GalriRa.Mp4.v5.Data;

public interface IDataBlockFactory
{
    DataBlockType DataBlockType { get; }

    DataBlock Create(IStreamReader streamReader, TimeSpan timestamp, CancellationToken cancellationToken);
}
