/*
 * The Obsolete attribute points callers to CaptureOutingFactory, which has an identical parameter
 * list and return type.
 */
using GalriRa.DataAccess.Documents;
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5;

[Obsolete("Use CaptureOutingFactory instead.")]
public delegate ICaptureOuting OutingFactory(
    Guid id,
    Guid userId,
    OutingTypeTag outingTypeTag,
    IEnumerable<IChannel> channels,
    IEnumerable<IBitFieldChannel> bitFieldChannels
);
