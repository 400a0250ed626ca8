/*
 * Numeric interval with bounds, a containment test and equality between ranges.
 */
using System;

namespace Qualefen.Data
{
    public interface IRange : IEquatable<IRange>
    {
        double Minimum { get; }
        double Maximum { get; }
        bool IsWithinRange(double value);
    }
}
