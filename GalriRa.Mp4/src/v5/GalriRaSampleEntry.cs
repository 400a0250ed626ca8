using GalriRa.DataAccess.Mp4;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Represents the default implementation of the <see cref="IGalriRaSampleEntry"/> interface.
    /// </summary>
    public class GalriRaSampleEntry : IGalriRaSampleEntry
    {
        #region IGalriRaSampleEntry Members

        /// <inheritdoc />
        public ushort DataReferenceIndex => 1;

        #endregion
    }
}
