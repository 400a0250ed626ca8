/*
 * Reads a GPX source element, collecting a tag and a parsed version, and reports whether both were
 * found.
 */
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using Qualefen.Xml;
using System;
using System.Xml;

namespace GalriRa.Geo.Gpx.Parsers
{
    public sealed class GpxTrackSourceParser : GpxElementParser, IGpxTrackSourceParser
    {
        public GpxTrackSourceParser(IGpxVersionParser gpxVersionParser) : base("source")
        {
            m_gpxVersionParser = gpxVersionParser.ThrowIfNull(nameof(gpxVersionParser));
        }

        public bool TryReadSource(IXmlReader reader, out TrackSource trackSource)
        {
            reader.ThrowIfNull(nameof(reader));

            trackSource = default;
            string? tag = null;
            Version? version = null;

            // The track parser calls this with the reader on the source start element, so reading
            // begins directly at its children.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "source")
                {
                    break;
                }

                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                switch (reader.Name)
                {
                    case "tag":
                        tag = GetElementOrThrow<string>(reader);
                        break;
                    case "version":
                        var rawVersion = GetElementOrThrow<string>(reader);
                        // A version that fails to parse leaves version null, so the loop keeps
                        // going. Unless a later valid version appears, the method returns false.
                        m_gpxVersionParser.TryParse(rawVersion, out version);
                        break;
                }


                // Stops as soon as both values are set, before the closing source element is
                // reached. A repeated tag before the version overwrites the earlier one.
                if (tag is not null && version is not null)
                {
                    trackSource = new TrackSource(tag, version);
                    break;
                }
            }

            // True only when a TrackSource was built above.
            return trackSource != default;
        }

        private readonly IGpxVersionParser m_gpxVersionParser;
    }
}
