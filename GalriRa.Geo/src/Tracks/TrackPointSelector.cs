/*
 * Finds the track index and point index of the point closest to a target by scanning every point
 * of every path in order. Distance is compared in raw latitude/longitude degrees, and (-1, -1) is
 * returned when no path yields a point.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks
{
    public class TrackPointSelector : ITrackPointSelector
    {
        public (int track, int point) GetNearest(IGpsPoint2D target, IEnumerable<IEnumerable<IGpsPoint2D>> paths, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }

            // Starting at MaxValue lets the first point seen always win; the -1 indices survive
            // only when there are no points at all.
            double closestDistance = double.MaxValue;
            int closestPath = -1;
            int closestPoint = -1;

            int pathIndex = 0;

            foreach (IEnumerable<IGpsPoint2D> path in paths)
            {
                int pointIndex = 0;

                foreach (IGpsPoint2D point in path)
                {
                    // Checked once per point, so a single long path can still be cancelled partway
                    // through.
                    cancellationToken.ThrowIfCancellationRequested();

                    double latDiff = target.Latitude - point.Latitude;
                    double lonDiff = target.Longitude - point.Longitude;
                    
                    // Squared degree difference treated as flat coordinates; skipping the square
                    // root keeps the ordering unchanged, e.g. target (1,1) and point (0,3) give 1
                    // + 4 = 5.
                    double distance = (latDiff * latDiff) + (lonDiff * lonDiff);

                    // Strict less-than keeps the earliest point when distances tie.
                    if(distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestPath = pathIndex;
                        closestPoint = pointIndex;
                    }

                    pointIndex++;
                }

                pathIndex++;
            }

            return (closestPath, closestPoint);
        }
    }
}
