#nullable enable

namespace Qualefen
{
    /// <summary>
    /// <seealso cref="EventArgs"/> that take a single value as constructor argument.
    /// </summary>
    /// <typeparam name="T">Type of the value.</typeparam>
    /// <seealso cref="EventArgs"/>
    /// <param name="Value">Value.</param>
    public readonly record struct ValueEventArgs<T>(T Value);
}
