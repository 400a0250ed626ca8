using System.Runtime.CompilerServices;

namespace GalriRa.UI;

/// <summary>
/// Compares objects for equality with respect to their memory address.
/// </summary>
/// <typeparam name="T">The type of resource to compare</typeparam>
public class ReferenceEqualityComparer<T> : IEqualityComparer<T>
    where T : class
{
    /// <summary>
    /// Lazy creates the single shared instance on first access, safely across threads.
    /// </summary>
    private static readonly Lazy<ReferenceEqualityComparer<T>> s_instance = new(() => new ReferenceEqualityComparer<T>());

    public static ReferenceEqualityComparer<T> Instance => s_instance.Value;

    #region IEqualityComparer<T> implementation

    /// <summary>
    /// With T constrained to class, == here compares references and ignores overloaded operators.
    /// </summary>
    public bool Equals(T? x, T? y) => x == y;

    /// <summary>
    /// Ignores overridden GetHashCode, which keeps hashing consistent with Equals.
    /// </summary>
    public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);

    #endregion
}
