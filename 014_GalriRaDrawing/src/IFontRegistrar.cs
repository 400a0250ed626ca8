namespace GalriRa.Drawing
{
    /// <summary>
    /// Looks up font names among the fonts this registrar holds.
    /// </summary>
    public interface IFontRegistrar
    {
        /// <summary>
        /// Checks if it contains a specific font by font name.
        /// </summary>
        /// <returns>
        /// Tuple object, first item bool type indicating whether a font with the specified name is found 
        /// and the second item the font name if found else empty string.
        /// </returns>
        /// <param name="font">Font name to search for</param>
        (bool isFound, string fontName) HasFont(string font);
    }
}
