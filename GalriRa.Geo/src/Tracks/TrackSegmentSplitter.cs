/*
 * Splits a segment's points in two where they cross a marker line. It clones the segment, runs an
 * intersection detector seeded at the first point over the point positions, and at the first
 * crossing reported cuts the points before that crossing's next point from the rest. Both halves
 * are built with the original name and type tag. If there is no crossing, or the next point is the
 * first point or is not found, the clone is returned alone as the first element and the second is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.Geo.Geodetics;

namespace GalriRa.Geo.Tracks
{
    /// <summary>
    /// Splits a track segment based on a track marker.
    /// </summary>
    public class TrackSegmentSplitter : ITrackSegmentSplitter
    {
        private readonly IntersectionDetectorFactory m_intersectionDetectorFactory;
        private readonly TrackSegmentFactory m_trackSegmentFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="TrackSegmentSplitter"/> class.
        /// </summary>
        public TrackSegmentSplitter
            (IntersectionDetectorFactory intersectionDetectorFactory, TrackSegmentFactory trackSegmentFactory)
        {
            m_intersectionDetectorFactory =
                intersectionDetectorFactory ?? throw new ArgumentNullException(nameof(intersectionDetectorFactory));
            
            m_trackSegmentFactory =
                trackSegmentFactory ?? throw new ArgumentNullException(nameof(trackSegmentFactory));
        }

        /// <inheritdoc/>
        public (ITrackSegment, ITrackSegment) Split(ITrackSegment segment, ITrackMarker marker)
        {
            if (segment == null)
            {
                throw new ArgumentNullException(nameof(segment));
            }

            // Checked before the marker, so a segment with no points throws ArgumentException even
            // when the marker is also null.
            if (!segment.Points.Any())
            {
                throw new ArgumentException("Points is empty.");
            }

            if (marker == null)
            {
                throw new ArgumentNullException(nameof(marker));
            }

            // Works on a clone so the caller's segment is not touched. The unsplit result is this
            // clone, not the original.
            ITrackSegment inputSegment = segment.Clone();
            ITrackSegment firstNewSegment = null;
            ITrackSegment secondNewSegment = null;

            IGpsPoint startPoint = inputSegment.Points[0].GpsPoint;
            // A new detector is built on each call, seeded with the segment's first position.
            IIntersectionDetector intersectionDetector = m_intersectionDetectorFactory(startPoint);
            var points = inputSegment.Points.Select(p => p.GpsPoint).ToList();
            (bool DoLinesIntersect, IEnumerable<IIntersection> Intersections) intersections =
                intersectionDetector.DetectIntersections((marker.Left, marker.Right), points);

            // Do we have an intersection with the markers? 
            if (intersections.DoLinesIntersect)
            {
                // Yes, we have
                IIntersection intersection = intersections.Intersections.First();
                // IndexOf returns -1 when the position is not in the list. If positions repeat, it
                // returns the first match.
                int indexOfNextPoint = points.IndexOf(intersection.NextPoint);

                // Index 0 would leave the first part empty and -1 means not found; both cases
                // return the unsplit clone. For example, with 5 points and the next point at index
                // 3, the first part is points 0–2 and the second is points 3–4.
                if (indexOfNextPoint > 0)
                {
                    // Take the first segment before the index, starting with the beginning
                    var firstPartOfPoints = inputSegment.Points.Take(indexOfNextPoint).ToList();

                    // Take the rest of the segment that isn't present in the first part
                    var secondPartOfPoints = inputSegment.Points.Skip(indexOfNextPoint).ToList();

                    firstNewSegment = m_trackSegmentFactory
                        (inputSegment.Name, inputSegment.TrackSegmentTypeTag, firstPartOfPoints);
                    
                    secondNewSegment = m_trackSegmentFactory
                        (inputSegment.Name, inputSegment.TrackSegmentTypeTag, secondPartOfPoints);
                }
            }

            // Both are still null exactly when no split took place.
            if (firstNewSegment == null && secondNewSegment == null)
            {
                firstNewSegment = inputSegment;
            }

            return (firstNewSegment, secondNewSegment);
        }
    }
}
