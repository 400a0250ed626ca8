using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v4.Metadata;

/// <summary>
/// Provides functionality to create recording metadata from QuickTime metadata dictionary.
/// </summary>
public interface IQuickTimeRecordingMetadataFactory
{
    /// <summary>
    /// Builds recording metadata from QuickTime key/value pairs; which keys are read is left to the
    /// implementation.
    /// </summary>
    IRecordingMetadata Create(IReadOnlyDictionary<string, string> quickTimeMetadata);

    /// <summary>
    /// The reverse direction: produces the QuickTime key/value pairs for an outing ID and the
    /// video's offset from the outing start.
    /// </summary>
    IReadOnlyDictionary<string, string> Create(Guid outingId, TimeSpan offsetOfVideoToOutingStart);
}
