/*
 * Assigns display names to the regions of a time-region collection by position. A single region is
 * named as the whole outing. With two or more, the first is the out-lap, the last is the in-lap
 * and those between are numbered laps counting from 1. The names come from a lazy iterator and are
 * paired with the regions by Zip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions;

/// <summary>
/// Generates names for circuit driving lap regions of an outing.
/// </summary>
[ExcludeFromCodeCoverage]
public class CircuitLapTimeRegionNameProvider : ICircuitLapTimeRegionNameProvider
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CircuitLapTimeRegionNameProvider"/> class.
    /// </summary>
    [Obsolete("This class should be instantiated via AutoFac.")]
    public CircuitLapTimeRegionNameProvider()
    {
    }

    /// <inheritdoc />
    public void NameRegions(ITimeRegionCollection timeRegions)
    {
        if (timeRegions is null) throw new ArgumentNullException(nameof(timeRegions));

        // GenerateRegionNames yields exactly Count names, so Zip names every region; for example,
        // 4 regions become out-lap, Lap 1, Lap 2, in-lap.
        foreach (var (region, name) in timeRegions.Zip(GenerateRegionNames(timeRegions.Count), (region, name) => (region, name)))
        {
            region.DisplayName = name;
        }
    }

    private static IEnumerable<string> GenerateRegionNames(int regionCount)
    {
        // This method is not itself an iterator, so the check runs as soon as it is called; an
        // empty collection therefore throws before any region is renamed.
        if (regionCount < 1) throw new ArgumentOutOfRangeException(nameof(regionCount), @"There must be at least one region.");

        return GenerateNames();

        IEnumerable<string> GenerateNames()
        {
            // Two regions skip the middle loop (lap runs from 1 to less than 1) and get just
            // out-lap and in-lap.
            if (regionCount == 1)
            {
                yield return Resources.TimeRegionName_Outing;
                yield break;
            }

            // Outlap
            yield return Resources.TimeRegionName_OutLap;

            // Middle laps (if there are any)
            for (var lap = 1; lap < regionCount - 1; ++lap)
            {
                // The lap label and its number are separated by a space, so lap 2 reads "<Lap> 2".
                yield return $"{Resources.TimeRegionName_Lap} {lap}";
            }

            // Inlap
            yield return Resources.TimeRegionName_InLap;
        }
    }
}
