using System;
using System.Collections.Generic;
using System.Linq;

using Qualefen.Data;
using Qualefen.Extensions;

using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Tracks
{
    /// <summary>
    /// Provides basic functionality for track segments.
    /// </summary>
    public class TrackSegment : ITrackSegment, IEquatable<ITrackSegment>, ICloneable<ITrackSegment>, IEquatable<TrackSegment>
    {
        /// <summary>
        /// Constructor to create a new instance for the track segment.
        /// </summary>
        /// <param name="name">The name of the track segment.</param>
        /// <param name="typeTag">The <see cref="TrackSegmentTypeTag"/> defining the type of this segment.</param>
        /// <param name="points">Contains all track segment points.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="name"/> is <see langword="null"/>, empty <see cref="string"/> or consists only of blanks.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="points"/> is <see langword="null"/>.
        /// </exception>
        public TrackSegment(string name, TrackSegmentTypeTag typeTag, IReadOnlyList<ITrackPoint> points)
        {
            // The name must not be null, empty or only blanks, so GetHashCode can call
            // Name.GetHashCode without a null check.
            this.Name = name.ThrowIfNullOrWhiteSpace(nameof(name));
            this.TrackSegmentTypeTag = typeTag;
            // The list is stored as passed, so Clone builds a fresh list rather than sharing this
            // one.
            this.Points = points ?? throw new ArgumentNullException(nameof(points));
        }

        /// <summary>
        /// Gets the name of track segment.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the <see cref="TrackSegmentTypeTag"/> of this segment.
        /// </summary>
        public TrackSegmentTypeTag TrackSegmentTypeTag { get; }

        /// <summary>
        /// Gets all stored track points.
        /// </summary>
        public IReadOnlyList<ITrackPoint> Points { get; }

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns><see langword="true" /> if the current object is equal to <paramref name="obj" />; otherwise, <see langword="false" />.</returns>
        public override bool Equals(object obj)
        {
            // Any ITrackSegment implementation can be equal to this one. Points are compared
            // pairwise in order, using each point's own Equals.
            if (obj is ITrackSegment other)
            {
                return this.Name == other.Name
                    && this.TrackSegmentTypeTag == other.TrackSegmentTypeTag
                    && Enumerable.SequenceEqual(this.Points, other.Points);
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><see langword="true" /> if <paramref name="other" /> is equal to the current object; otherwise, <see langword="false" />.</returns>
        public bool Equals(TrackSegment other)
        {
            // Both typed overloads go through Equals(object), so all three comparisons always
            // agree.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><see langword="true" /> if <paramref name="other" /> is equal to the current object; otherwise, <see langword="false" />.</returns>
        public bool Equals(ITrackSegment other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code for this instance.
        /// </summary>
        /// <returns>The hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Only the point count is hashed, not the points. Segments that are equal by
            // SequenceEqual always have the same count, so equal segments always produce equal
            // hashes.
            return this.Name.GetHashCode()
                 ^ this.TrackSegmentTypeTag.GetHashCode()
                 ^ this.Points.Count.GetHashCode();
        }

        /// <summary>
        /// Creates a new instance of <see cref="ITrackSegment"/> as a copy of this instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public ITrackSegment Clone()
        {
            // Every point must implement ICloneable<ITrackPoint>, otherwise the cast throws
            // InvalidCastException. The copy holds cloned points, not the original instances.
            var newPoints = new List<ITrackPoint>(this.Points.Select(p => ((ICloneable<ITrackPoint>)p).Clone()).ToList());
            return new TrackSegment(
                this.Name,
                this.TrackSegmentTypeTag,
                newPoints);
        }
    }
}
