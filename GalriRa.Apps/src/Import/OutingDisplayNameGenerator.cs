/*
 * Builds an outing's display name from the default name service's name for its local creation
 * time. It then appends the car name in parentheses when the outing has one.
 */
using GalriRa.DataAccess.Services;
using GalriRa.Tags;
using Qualefen.Extensions;

namespace GalriRa.Apps.Import;

public class OutingDisplayNameGenerator : IOutingDisplayNameGenerator
{
    private readonly IOutingDefaultNameService m_outingDefaultNameService;

    // Constructors

    public OutingDisplayNameGenerator(
        IOutingDefaultNameService outingDefaultNameService)
    {
        m_outingDefaultNameService = outingDefaultNameService.ThrowIfNull(nameof(outingDefaultNameService));
    }

    // Public methods

    public string Generate(DataAccess.Documents.IOuting outing)
    {
        outing.ThrowIfNull(nameof(outing));

        var nameValue = m_outingDefaultNameService.Generate(outing.LocalCreatedTime);

        // A missing car name property or a blank value leaves the default name unchanged.
        // Otherwise a default name N with the car Roadster becomes "N (Roadster)".
        if (outing.OutingProperties.TryGet<string>(@"com.qualefen.outingproperty.carname") is (true, var carNameProperty))
        {
            if (!string.IsNullOrWhiteSpace(carNameProperty.Value))
            {
                nameValue += $@" ({carNameProperty.Value})";
            }
        }

        return nameValue;
    }
}
