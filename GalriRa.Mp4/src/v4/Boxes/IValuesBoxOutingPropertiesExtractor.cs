using System;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;

namespace GalriRa.Mp4.v4.Boxes {
    /// <summary>
    /// An auxiliary class that is used to determine the properties of a <see cref="Outing"/> based on
    /// the underlying FourCC in a <see cref="ValuesBox">"mrlv" box</see>.
    /// </summary>
    public interface IValuesBoxOutingPropertiesExtractor {
        /// <summary>
        /// Determines the properties of a <see cref="Outing"/> based on the underlying FourCC in a <see cref="ValuesBox">"mrlv" box</see>.
        /// </summary>
        /// <param name="valuesBox">The <see cref="ValuesBox"/> from which to initialise the outing properties.</param>
        /// <param name="version">The recording file version.</param>
        /// <returns>An <see cref="IOutingProperties"/> containing the initialised properties.</returns>
        IOutingProperties Extract(ValuesBox valuesBox, Version version);
    }
}
