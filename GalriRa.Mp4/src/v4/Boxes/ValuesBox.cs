namespace GalriRa.Mp4.v4.Boxes
{
#pragma warning disable CA1062 // Validate arguments of public methods

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using GalriRa.DataAccess.Documents;
    using GalriRa.DataAccess.Documents.Collections;
    using GalriRa.DataAccess.Converters;
    using GalriRa.DataAccess.Mp4;
    using GalriRa.DataAccess.Mp4.Boxes;
    using GalriRa.DataAccess.Mp4.Boxes.Metadata;
    using GalriRa.DataAccess.Services;
    using GalriRa.DataAccess.Sessions;
    using GalriRa.Tags.Schema;
    using Qualefen;
    using Qualefen.Attributes;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Qualefen.Infrastructure;
    using Qualefen.IO;

    /// <summary>
    /// Represents the values box.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public record ValuesBox(
        string CarName,
        string UtcTime,
        string UtcDate,
        ulong UtcTimeStamp,
        string LocalTime,
        string LocalDate,
        string TimeZone,
        string SoftwareVersion,
        string Language,
        string CountryCode,
        string UnitFourCc,
        ulong FastestLapTimeStamp,
        IEnumerable<IOutingProperty> OutingProperties,
        IEnumerable<IValueEntry> ValueEntries);
}
