/*
 * Holds an overlay-group identifier, such as those in OverlayGroupTags, that is checked to be
 * non-blank at construction and compared by exact ordinal string match; unlike the obsolete
 * variant, it offers no implicit string conversion.
 */
using System;

using JetBrains.Annotations;

namespace GalriRa.Tags.Overlays.Schema;

[PublicAPI]
public readonly struct OverlayGroupTag : IEquatable<OverlayGroupTag> {
    private readonly string m_value;
    public OverlayGroupTag(string value) {
        if (string.IsNullOrWhiteSpace(value)) {
            throw new ArgumentException("Must not be null, empty or whitespace.", nameof(value));
        }

        m_value = value;
    }

    public string Value => m_value;
    public override string ToString() => m_value;
    public bool Equals(OverlayGroupTag other) => m_value == other.m_value;
    public override bool Equals(object? obj) => obj switch {
        OverlayGroupTag t => Equals(t), _ => false
    };
    /// <summary>
    /// The null guard covers default(OverlayGroupTag), whose field is null; such values hash to 0.
    /// </summary>
    public override int GetHashCode() => m_value?.GetHashCode() ?? 0;
    public static bool operator ==(OverlayGroupTag left, OverlayGroupTag right) => left.Equals(right);
    public static bool operator !=(OverlayGroupTag left, OverlayGroupTag right) => !(left == right);
}
