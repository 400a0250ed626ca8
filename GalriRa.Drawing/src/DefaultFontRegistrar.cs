namespace GalriRa.Drawing
{
    /// <summary>
    /// A default empty implementation of the <see cref="IFontRegistrar"/> interface.
    /// </summary>
    public class DefaultFontRegistrar : IFontRegistrar
    {
        /// <summary>
        /// Determines whether a font has already been provided.
        /// </summary>
        /// <param name="font">Name of the font to find.</param>
        /// <returns>Whether font was successfully found.</returns>
        public (bool FontExists, string FilePath) HasFont(string font)
        {
            // No font is ever reported as found, and the path is always null.
            return (false, null);
        }
    }
}
