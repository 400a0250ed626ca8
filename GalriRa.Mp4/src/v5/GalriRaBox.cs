using System.Diagnostics.CodeAnalysis;
using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5
{
    /// <summary>
    /// Defines the complete GalriRa box and aggregated sub-boxes.
    /// </summary>
    /// <param name="VersionInformationBox">The GalriRa version information box.</param>
    /// <param name="ChannelPropertiesBox">The GalriRa channel properties box.</param>
    /// <param name="ChannelRatesBox">The GalriRa channel rates box.</param>
    /// <param name="EventGroupsBox">The GalriRa event group properties box.</param>
    /// <param name="OutingPropertiesBox">The GalriRa outing properties box.</param>
    /// <param name="UnitsDatabaseBox">The GalriRa unit database box.</param>
    [ExcludeFromCodeCoverage]
    public record GalriRaBox(
        GalriRaVersionInformationBox VersionInformationBox, 
        ChannelPropertiesBox ChannelPropertiesBox, 
        ChannelRatesBox ChannelRatesBox, 
        EventGroupsBox EventGroupsBox, 
        OutingPropertiesBox OutingPropertiesBox, 
        UnitsDatabaseBox UnitsDatabaseBox);
}
