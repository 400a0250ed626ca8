/*
 * Holds a validated copy of gradient stops plus a start and end point, and exposes them only
 * through the IGradientBrush interface. The constructor rejects a null, empty or unordered
 * sequence. When no points are given, it fills in a unit vector along the x axis. Points are
 * stored as SKPoint and handed out as float tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public sealed class GradientBrush : IGradientBrush
    {
        #region Fields

        private readonly List<IGradientStop> m_gradientStops;
        private SKPoint m_startPoint;
        private SKPoint m_endPoint;

        #endregion Fields

        #region Constructors

        public GradientBrush(IEnumerable<IGradientStop> gradientStops, SKPoint? startPoint = null, SKPoint? endPoint = null)
        {
            // ToList copies the stops, so later changes to the caller's collection do not reach
            // the brush.
            m_gradientStops = ThrowHelper.ThrowIfNull(gradientStops, nameof(gradientStops)).ToList();
            if (m_gradientStops.Count == 0)
            {
                throw new ArgumentException("GradientStops cannot be empty.", nameof(gradientStops));
            }
            // Offsets are compared pairwise with this comparison; a sequence that fails the
            // Ordered check throws.
            if (!m_gradientStops.Ordered((s1, s2) => s1.Offset.CompareTo(s2.Offset)))
            {
                throw new ArgumentException("GradientStops must be ordered by Offset.", nameof(gradientStops));
            }
            // Omitted points default to (0,0) and (1,0), a horizontal vector one unit long.
            m_startPoint = startPoint ?? new SKPoint(0, 0);
            m_endPoint = endPoint ?? new SKPoint(1, 0);
        }

        #endregion Constructors

        #region Properties

        (float X, float Y) IGradientBrush.StartPoint => (m_startPoint.X, m_startPoint.Y);

        (float X, float Y) IGradientBrush.EndPoint => (m_endPoint.X, m_endPoint.Y);

        /// <summary>
        /// The interface gets the internal list itself as a read-only view, not a further copy.
        /// </summary>
        IReadOnlyList<IGradientStop> IGradientBrush.GradientStops => m_gradientStops;

        #endregion Properties
    }
}
