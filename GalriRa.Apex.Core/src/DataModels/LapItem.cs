/*
 * Record pairing a lap number with its source time region and a fastest-lap flag, with value
 * equality.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess;
using Qualefen.TimeRegions;
using Humanizer;

namespace GalriRa.Apex.Core.DataModels
{
    [ExcludeFromCodeCoverage]
    public record LapItem(int Number, ITimeRegion SourceTimeRegion, bool IsFastest);
}
