using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.Mp4.v5.Telemetry;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    /// <summary>
    /// Represents the channel properties box, which stores information about all the channels present in the GalriRa indexed MP4.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public record ChannelPropertiesBox : Box
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelPropertiesBox"/> class.
        /// </summary>
        /// <param name="Properties">The collection of channel properties that make up a <see cref="ChannelPropertiesBox"/>.</param>
        public ChannelPropertiesBox(IReadOnlyList<IChannelProperties> Properties)
            : base("adcp")
        {
            // The list is stored by reference and is not copied; later changes to a mutable list
            // passed in show up here.
            this.Properties = Properties;
        }

        /// <summary>
        /// Gets the collection of channel properties that make up a <see cref="ChannelPropertiesBox"/>.
        /// </summary>
        public IReadOnlyList<IChannelProperties> Properties { get; init; }

        /// <summary>
        /// Deconstructs the box into its channel properties.
        /// </summary>
        public void Deconstruct(out IReadOnlyList<IChannelProperties> Properties)
        {
            // Returns the same list instance held by the box.
            Properties = this.Properties;
        }
    }
}
