/*
 * Parses the data blocks in a stream region of the given size and returns them as an enumerable;
 * parsing can be cancelled.
 */
using System.Collections.Generic;
using System.Threading;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Data;

public interface IDataBlockParser
{
    IEnumerable<DataBlock> ParseSequence(IStreamReader streamReader,ulong size,
        CancellationToken cancellationToken = default);
}
