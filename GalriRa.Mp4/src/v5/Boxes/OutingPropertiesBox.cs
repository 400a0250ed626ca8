/*
 * Stores tagged outing properties in a box coded "adop" and lets callers read one property's value
 * by its tag and an expected type.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record OutingPropertiesBox : Box
    {
        private readonly IReadOnlyList<IBoxOutingProperty> outingProperties;

        public OutingPropertiesBox(IReadOnlyList<IBoxOutingProperty> OutingProperties) : base("adop")
        {
            outingProperties = OutingProperties;
        }

        public IReadOnlyList<IBoxOutingProperty> OutingProperties
        {
            get => outingProperties;
            init => outingProperties = value;
        }

        /// <summary>
        /// Returns default(T) when no property has the tag, or when the first property with that
        /// tag is not an IBoxOutingProperty&lt;T&gt;. For example, a tag holding an int that is
        /// asked for as string yields null.
        /// </summary>
        public T ExtractValueOrDefault<T>(string outingPropertyTag)
        {
            outingPropertyTag.ThrowIfNullOrWhiteSpace(nameof(outingPropertyTag));

            var value = default(T);

            // Only the first match is cast, so a later property with the same tag and the right
            // type is never reached.
            var correctType = OutingProperties.FirstOrDefault(p => p.Tag == outingPropertyTag) as IBoxOutingProperty<T>;
            if (correctType is not null)
            {
                value = correctType.Value;
            }
            return value;
        }

        public void Deconstruct(out IReadOnlyList<IBoxOutingProperty> OutingProperties)
        {
            OutingProperties = this.OutingProperties;
        }
    }
}
