/*
 * Untyped bit field that exposes its mask as an IConvertible and its default entry and entries as
 * untyped entries.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Telemetry;

public interface IBitField
{
    string PartialTag { get; }

    IConvertible Mask { get; }

    IBitFieldEntry DefaultEntry { get; }

    IReadOnlyList<IBitFieldEntry> Entries { get; }
}
