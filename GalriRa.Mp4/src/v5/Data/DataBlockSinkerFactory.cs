/*
 * Delegate that builds a sinker over the given read-only list of sinks.
 */
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Data;

public delegate IDataBlockSinker DataBlockSinkerFactory(IReadOnlyList<IDataBlockSink> sinks);
