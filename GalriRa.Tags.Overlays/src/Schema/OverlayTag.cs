/*
 * Holds an overlay identifier, such as those in OverlayTags; the constructor throws
 * ArgumentException for null, empty or whitespace input, and equality is case-sensitive on the
 * stored string.
 */
using System;

using JetBrains.Annotations;

namespace GalriRa.Tags.Overlays.Schema;

[PublicAPI]
public readonly struct OverlayTag : IEquatable<OverlayTag> {
    private readonly string m_value;
    public OverlayTag(string value) {
        if (string.IsNullOrWhiteSpace(value)) {
            throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
        }

        m_value = value;
    }

    /// <summary>
    /// Returns null for a default instance, since only the constructor sets the field.
    /// </summary>
    public string Value => m_value;
    public override string ToString() => m_value;
    public bool Equals(OverlayTag other) => m_value == other.m_value;
    public override bool Equals(object? obj) => obj switch {
        OverlayTag t => Equals(t), _ => false
    };
    public override int GetHashCode() => m_value?.GetHashCode() ?? 0;
    public static bool operator ==(OverlayTag left, OverlayTag right) => left.Equals(right);
    public static bool operator !=(OverlayTag left, OverlayTag right) => !(left == right);
}
