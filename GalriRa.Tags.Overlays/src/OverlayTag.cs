/*
 * Wraps a non-blank string as an overlay tag and compares by ordinal string equality; it is marked
 * obsolete in favour of Schema.OverlayTag, which keeps the same checks but has no string
 * conversions.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

namespace GalriRa.Tags.Overlays;

[PublicAPI]
[Obsolete("Use GalriRa.Tags.Overlays.Schema.OverlayTag instead.")]
[ExcludeFromCodeCoverage]
public readonly struct OverlayTag : IEquatable<OverlayTag> {
    private readonly string m_value;
    public OverlayTag(string value) {
        if (string.IsNullOrWhiteSpace(value)) {
            throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
        }

        m_value = value;
    }

    public string Value => m_value;
    public override string ToString() => m_value;
    public bool Equals(OverlayTag other) => m_value == other.m_value;
    public override bool Equals(object? obj) => obj switch {
        OverlayTag t => Equals(t), _ => false
    };
    public override int GetHashCode() => m_value?.GetHashCode() ?? 0;
    public static bool operator ==(OverlayTag left, OverlayTag right) => left.Equals(right);
    public static bool operator !=(OverlayTag left, OverlayTag right) => !(left == right);
    /// <summary>
    /// Lets a string literal be used wherever this type is expected, but a null, empty or
    /// whitespace string throws ArgumentException at the conversion.
    /// </summary>
    public static implicit operator OverlayTag(string value) => new OverlayTag(value);
    public static OverlayTag FromString(string value) => new OverlayTag(value);
}
