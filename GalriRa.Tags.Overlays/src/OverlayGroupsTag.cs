/*
 * Wraps a non-blank string as an overlay-group tag and compares tags by exact, case-sensitive
 * string match. The constructor, the implicit string conversion and FromString all go through the
 * same blank check. A default instance skips that check and holds null.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using JetBrains.Annotations;

namespace GalriRa.Tags.Overlays;

[PublicAPI]
[Obsolete("Use GalriRa.Tags.Overlays.Schema.OverlayGroupTag instead.")]
[ExcludeFromCodeCoverage]
public readonly struct OverlayGroupsTag : IEquatable<OverlayGroupsTag> {
    private readonly string m_value;
    public OverlayGroupsTag(string value) {
        if (string.IsNullOrWhiteSpace(value)) {
            throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
        }

        m_value = value;
    }

    public string Value => m_value;
    public override string ToString() => m_value;
    /// <summary>
    /// Plain string == compares ordinally, so tags that differ only in case are unequal; two
    /// default instances compare equal because both hold null.
    /// </summary>
    public bool Equals(OverlayGroupsTag other) => m_value == other.m_value;
    public override bool Equals(object? obj) => obj switch {
        OverlayGroupsTag t => Equals(t), _ => false
    };
    public override int GetHashCode() => m_value?.GetHashCode() ?? 0;
    public static bool operator ==(OverlayGroupsTag left, OverlayGroupsTag right) => left.Equals(right);
    public static bool operator !=(OverlayGroupsTag left, OverlayGroupsTag right) => !(left == right);
    public static implicit operator OverlayGroupsTag(string value) => new OverlayGroupsTag(value);
    public static OverlayGroupsTag FromString(string value) => new OverlayGroupsTag(value);
}
