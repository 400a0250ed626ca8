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
        /// and the second item the path of the font file if found.
        /// </returns>
        /// <param name="font">Font name to search for</param>
        (bool FontExists, string FilePath) HasFont(string font);
    }
}
