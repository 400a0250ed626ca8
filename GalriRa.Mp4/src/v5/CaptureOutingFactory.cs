/*
 * Factory delegate that builds a capture outing from ids, an outing type tag, channels and
 * bit-field channels; OutingFactory is its obsolete twin.
 */
using GalriRa.DataAccess.Documents;
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5;

public delegate ICaptureOuting CaptureOutingFactory(
    Guid id,
    Guid userId,
    OutingTypeTag outingTypeTag,
    IEnumerable<IChannel> channels,
    IEnumerable<IBitFieldChannel> bitFieldChannels
);
