using System;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Boxes {
    /// <summary>
    /// An auxiliary class that is used to determine the properties of a <see cref="Outing"/> based on
    /// the underlying FourCC in a <see cref="ValuesBox">"mrlv" box</see>.
    /// </summary>
    public interface IValuesBoxConverter {
        /// <summary>
        /// Converts a <see cref="ValuesBox">"mrlv" box</see> into an <see cref="IOuting"/>
        /// </summary>
        /// <param name="box">The <see cref="ValuesBox">"mrlv" box</see> to convert.</param>
        /// <param name="recordingVersion">The version of the recording.</param>
        /// <param name="softwareVersion">The version of the software that was used to create the recording.</param>
        /// <param name="duration">The duration of the recording.</param>
        /// <returns>The converted <see cref="IOuting"/>.</returns>
        IOuting Convert(ValuesBox box, Version recordingVersion, string softwareVersion, TimeSpan duration);
    }
}
