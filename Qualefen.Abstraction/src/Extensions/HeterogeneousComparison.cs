namespace Qualefen
{
    /// <summary>
    /// Compares an element with a key of another type: less than zero when the element comes before the key,
    /// zero when they match, greater than zero when it comes after.
    /// </summary>
    public delegate int HeterogeneousComparison<in T, in TK>(T x, TK y);
}
