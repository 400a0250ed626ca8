/*
 * Pairs an outing id with its optional track id to form the key for cached primary time regions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Qualefen.TimeRegions;
using GalriRa.DataAccess.Documents;
using Qualefen.Extensions;
using static Qualefen.Extensions.ThrowHelper;
using GalriRa.Persistence;
using GalriRa.Apps.Services.Collections;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using GalriRa.DataAccess.InternalDocuments;

namespace GalriRa.Apps.TimeRegions
{
    /// <summary>
    /// Equality covers both fields, so a change of track gives a new key.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public readonly record struct OutingTrackRecord(Guid OutingId, Guid? TrackId);
}
