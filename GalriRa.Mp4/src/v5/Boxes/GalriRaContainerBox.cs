using GalriRa.DataAccess.Mp4.Boxes;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    /// <summary>
    /// Represents an GalriRa container box, which holds information about the GalriRa version, units, channels and the outing properties, in the indexed mp4 file.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public record GalriRaContainerBox : Box, IGalriRaSampleEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GalriRaContainerBox"/> class.
        /// </summary>
        public GalriRaContainerBox(ushort DataReferenceIndex = 1)
            : base("adco")
        {
            // Defaults to 1, so a container box built without arguments refers to the first data
            // reference entry.
            this.DataReferenceIndex = DataReferenceIndex;
        }

        /// <inheritdoc/>
        public ushort DataReferenceIndex { get; init; }

        /// <inheritdoc/>
        public GalriRaVersionInformationBox GalriRaVersionInformationBox { get; set; }

        /// <inheritdoc/>
        public OutingPropertiesBox OutingPropertiesBox { get; set; }

        /// <inheritdoc/>
        public UnitsDatabaseBox UnitsDatabaseBox { get; set; }

        /// <inheritdoc/>
        public ChannelRatesBox ChannelRatesBox { get; set; }

        /// <inheritdoc/>
        public ChannelPropertiesBox ChannelPropertiesBox { get; set; }

        /// <inheritdoc/>
        public EventGroupsBox EventGroupsBox { get; set; }

        /// <summary>
        /// Deconstructs the box into its data reference index.
        /// </summary>
        public void Deconstruct(out ushort DataReferenceIndex)
        {
            // Only the index is deconstructed; the child boxes have to be read through their
            // properties.
            DataReferenceIndex = this.DataReferenceIndex;
        }
    }
}
