/*
 * Exception for GPX read failures, offering the standard constructors plus two that build the
 * message from the element path.
 */
namespace GalriRa.Geo.Gpx;

public class GpxParsingException : Exception
{
    public GpxParsingException()
    {
    }

    public GpxParsingException(string message)
        : base(message)
    {
    }

    public GpxParsingException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
    /// <summary>
    /// Joins the names with a colon; for example rootElement "trk" and element "name" give a
    /// message ending "from trk:name".
    /// </summary>
    public GpxParsingException(string rootElement, string element)
        : base($"Unable to read the GPX element's content from {rootElement}:{element}")
    {
    }

    /// <summary>
    /// Adds the attribute after a dot; for example "trk", "trkpt" and "lat" give a message ending
    /// "from trk:trkpt.lat".
    /// </summary>
    public GpxParsingException(string rootElement, string element, string attribute)
        : base($"Unable to read the GPX element's attribute from {rootElement}:{element}.{attribute}")
    {
    }
}
