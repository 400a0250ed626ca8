/*
 * Writes a track as a GPX document to a stream. WriteAsync opens a gpx root element in the GPX
 * namespace with version and creator attributes. It then hands the metadata and the track
 * definition to the injected converters, which write into the same open writer. When the track has
 * any sources, the source converter writes each of them inside a single extensions element. The
 * root element is then closed and the writer is closed.
 */
namespace GalriRa.Geo.Gpx;

using GalriRa.Geo.Gpx.Converters;
using GalriRa.Geo.Tracks;
using Qualefen.Infrastructure;
using Qualefen.Xml;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;

using static Qualefen.Extensions.ThrowHelper;

/// <summary>
/// Converts track to XML based GPX file.
/// </summary>
public class TrackToGpxFileConverter : ITrackToGpxFileConverter
{
    /// <summary>
    /// GPX 1.1 XML namespace.
    /// </summary>
    private const string s_gpxNamespace = @"http://www.topografix.com/GPX/1/1";

    /// <summary>
    /// Version 1.1 attribute value.
    /// </summary>
    private const string s_versionAttributeValue = @"1.1";

    /// <summary>
    /// These settings are shared by every call: output is indented and has no XML declaration, and
    /// Async is enabled because the writer is driven only through its async methods.
    /// </summary>
    private static readonly XmlWriterSettings s_settings = new()
    {
        Indent = true,
        OmitXmlDeclaration = true,
        Async = true
    };

    private readonly string m_creator;
    private readonly IXmlWriterFactory m_xmlWriterFactory;
    private readonly ITrackMetadataToGpxConverter m_trackMetadataToGpxConverter;
    private readonly ITrackDefinitionToGpxConverter m_trackDefinitionToGpxConverter;
    private readonly ITrackSourceToGpxConverter m_trackSourceToGpxConverter;

    /// <summary>
    /// Initializes a new instance of the <see cref="TrackToGpxFileConverter"/> class.
    /// </summary>
    /// <param name="assemblyInfoReader">The assembly info reader instance.</param>
    /// <param name="xmlWriterFactory">The XML writer factory instance.</param>
    /// <param name="trackMetadataToGpxConverter">The track metadata creator instance.</param>
    /// <param name="trackDefinitionToGpxConverter">The track definition to GPX converter instance.</param>
    /// <param name="trackSourceToGpxConverter">The track source to GPX converter instance.</param>
    public TrackToGpxFileConverter(
        IAssemblyInfoReader assemblyInfoReader,
        IXmlWriterFactory xmlWriterFactory,
        ITrackMetadataToGpxConverter trackMetadataToGpxConverter,
        ITrackDefinitionToGpxConverter trackDefinitionToGpxConverter,
        ITrackSourceToGpxConverter trackSourceToGpxConverter)
    {
        // The creator attribute is fixed at construction from the application name given by the
        // assembly info reader, so every file written by one instance carries the same value.
        m_creator = assemblyInfoReader.ThrowIfNull(nameof(assemblyInfoReader)).ApplicationName;

        m_xmlWriterFactory = xmlWriterFactory.ThrowIfNull(nameof(xmlWriterFactory));

        m_trackMetadataToGpxConverter = trackMetadataToGpxConverter.ThrowIfNull(nameof(trackMetadataToGpxConverter));

        m_trackDefinitionToGpxConverter = trackDefinitionToGpxConverter.ThrowIfNull(nameof(trackDefinitionToGpxConverter));

        m_trackSourceToGpxConverter = trackSourceToGpxConverter.ThrowIfNull(nameof(trackSourceToGpxConverter));
    }

    /// <inheritdoc/>
    public async Task WriteAsync(Stream fileStream, ITrack track)
    {
        fileStream.ThrowIfNull(nameof(fileStream));
        track.ThrowIfNull(nameof(track));

        using IXmlWriter writer = m_xmlWriterFactory.Create(fileStream, s_settings);

        await writer.WriteStartElementAsync(@"gpx", s_gpxNamespace).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"version", s_versionAttributeValue).ConfigureAwait(false);
        await writer.WriteAttributeAsStringAsync(@"creator", m_creator).ConfigureAwait(false);

        // The converters write child elements of the still-open gpx element, so they must run
        // after the root attributes are written and before the root is closed; metadata is written
        // before the track.
        await m_trackMetadataToGpxConverter.WriteAsync(writer, track).ConfigureAwait(false);

        await m_trackDefinitionToGpxConverter.WriteAsync(writer, track.TrackDefinition.Value).ConfigureAwait(false);

        IReadOnlyList<TrackSource> trackSources = track.TrackSources;
        // A null or empty source list produces no extensions element at all, rather than an empty
        // one.
        if (trackSources is not null && trackSources.Count > 0)
        {
            await writer.WriteStartElementAsync(@"extensions").ConfigureAwait(false);

            foreach (TrackSource source in track.TrackSources)
            {
                await m_trackSourceToGpxConverter.WriteAsync(writer, source).ConfigureAwait(false);
            }

            await writer.WriteEndElementAsync().ConfigureAwait(false);
        }

        // Closes the gpx root opened at the start; the extensions element, if there was one, was
        // already closed above.
        await writer.WriteEndElementAsync().ConfigureAwait(false);

        writer.Close();
    }
}
