namespace GalriRa.Geo.Gpx.Parsers;

using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Xml;
using System.Xml;

using static Qualefen.Extensions.ThrowHelper;

/// <summary>
/// GPX element parser.
/// </summary>
public abstract class GpxElementParser : IGpxElementParser
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GpxElementParser"/> class.
    /// </summary>
    /// <param name="rootElement">The virtual root element.</param>
    protected GpxElementParser(string rootElement)
    {
        // The root name is used only to label parsing errors.
        RootElement = rootElement.ThrowIfNullOrWhiteSpace(nameof(rootElement));
    }

    /// <summary>
    /// The virtual root element.
    /// </summary>
    public string RootElement { get; }

    /// <summary>
    /// Reads the node.
    /// </summary>
    /// <param name="nodeName">The node name to read.</param>
    /// <param name="reader">The reader.</param>
    protected static void ReadUntilElement(
        string nodeName,
        [ValidatedNotNull] IXmlReader reader)
    {
        // The current node is checked before advancing, so a reader already on the element stays
        // there.
        do
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.Name == nodeName)
            {
                return;
            }
        }
        while (reader.Read());

        // Reached only when the document ends without the element.
        throw new GpxParsingException("Unable to find node with the name: " + nodeName);
    }

    /// <summary>
    /// Gets element content or throws exception.
    /// </summary>
    /// <typeparam name="TValue">The element content type.</typeparam>
    /// <param name="reader">The reader.</param>
    /// <returns>The element content.</returns>
    /// <exception cref="GpxParsingException">Thrown in case of failure.</exception>
    protected TValue GetElementOrThrow<TValue>(
        [ValidatedNotNull] IXmlReader reader)
    {
        // Failure includes content that cannot be converted to TValue; the error names the root
        // and the current element.
        if (!reader.TryReadContent<TValue>(out TValue content))
        {
            throw new GpxParsingException(RootElement, reader.Name);
        }

        return content;
    }

    /// <summary>
    /// Gets attribute value or throws exception.
    /// </summary>
    /// <param name="attributeName">The attribute name.</param>
    /// <param name="reader">The reader.</param>
    /// <returns>The attribute value.</returns>
    /// <exception cref="GpxParsingException">Thrown in case of failure.</exception>
    protected double GetAttributeOrThrow(
        string attributeName,
        [ValidatedNotNull] IXmlReader reader)
    {
        // The value is read as a double, so non-numeric text counts as a failure.
        attributeName.ThrowIfNullOrWhiteSpace(nameof(attributeName));

        if (!reader.TryGetAttributeAsDouble(attributeName, out double attribute))
        {
            throw new GpxParsingException(RootElement, reader.Name, attributeName);
        }

        return attribute;
    }

    /// <summary>
    /// Validates coordinates.
    /// </summary>
    /// <param name="coords">The coordinates to validate.</param>
    protected static void ValidateCoordinates((double Lat, double Lon) coords)
    {
        ValidateCoordinates(coords.Lat, coords.Lon);
    }

    /// <summary>
    /// Validates coordinates.
    /// </summary>
    /// <param name="lat">The latitude.</param>
    /// <param name="lon">The longitude.</param>
    protected static void ValidateCoordinates(double lat, double lon)
    {
        // Bounds are inclusive: -90 and 90 pass, 90.0001 fails. NaN passes both checks because
        // comparisons with NaN are false.
        if (lat < -90 || lat > 90)
        {
            throw new GpxParsingException("Latitude value has to be in range of [-90,90]");
        }

        // Longitude range is inclusive at both ends, -180 and 180.
        if (lon < -180 || lon > 180)
        {
            throw new GpxParsingException("Longitude value has to be in range of [-180,180]");
        }
    }
}
