using System;

namespace Qualefen.Data
{
    /// <summary>
    /// Localisable display strings for a unit. A caller should read through the factories when the
    /// plain properties are null.
    /// </summary>
    public interface IUnitDisplayProperties
    {
        /// <summary>
        /// Get the abbreviation for this unit value. In order to support languages, this will be null by default, and the
        /// AbbreviationFactory should be used instead.
        /// </summary>
        string Abbreviation { get; }

        /// <summary>
        /// Get or set the abbreviation factory which can fetch a language-specific string
        /// </summary>
        Func<string> AbbreviationFactory { get; set; }

        /// <summary>
        /// Get the description for this unit value. In order to support languages, this will be null by default, and the
        /// DescriptionFactory should be used instead.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Get or set the description factory which can fetch a language-specific string
        /// </summary>
        Func<string> DescriptionFactory { get; set; }
    }
}
