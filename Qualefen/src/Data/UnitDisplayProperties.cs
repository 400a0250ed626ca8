using Qualefen.Extensions;
using System;
using System.Globalization;

namespace Qualefen.Data
{
    /// <summary>
    /// A <see cref="IUnitDisplayProperties"/> implementation.
    /// </summary>
    public class UnitDisplayProperties : IUnitDisplayProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDisplayProperties"/> class.
        /// </summary>
        /// <param name="abbreviationKey">The key in the resource file for the abbreviation.</param>
        /// <param name="descriptionKey">The key in the resource file for the description.</param>
        public UnitDisplayProperties(string abbreviationKey, string descriptionKey)
        {
            // Both keys are checked here because the lookups below run lazily, on each read.
            abbreviationKey.ThrowIfNullOrWhiteSpace(nameof(abbreviationKey));
            descriptionKey.ThrowIfNullOrWhiteSpace(nameof(descriptionKey));

            // The resource is looked up on every read with the current UI culture, so a change of
            // culture takes effect without rebuilding the object.
            this.AbbreviationFactory = () => Resources.ResourceManager.GetString(abbreviationKey, CultureInfo.CurrentUICulture);
            this.DescriptionFactory = () => Resources.ResourceManager.GetString(descriptionKey, CultureInfo.CurrentUICulture);
        }

        /// <inheritdoc/>
        public string Abbreviation => this.AbbreviationFactory.Invoke();

        /// <inheritdoc/>
        public Func<string> AbbreviationFactory { get; set; }

        /// <inheritdoc/>
        public string Description => this.DescriptionFactory.Invoke();

        /// <inheritdoc/>
        public Func<string> DescriptionFactory { get; set; }
    }
}
