/*
 * Try-style parser contracts: one reads a track source from XML, the other turns a raw version
 * string into a Version. Each reports success through its bool result and hands back the value in
 * an out parameter.
 */
using System;
using System.Xml;
using GalriRa.Geo.Geodetics;
using IXmlWriter = Qualefen.Xml.IXmlWriter;
using System.Xml.Schema;
using Qualefen.TimeRegions;
using IXmlReader = Qualefen.Xml.IXmlReader;
using GalriRa.Geo.Tracks;
using GalriRa.Tags.Schema;
using Qualefen.Xml;


namespace GalriRa.Geo.Gpx.Parsers;

public interface IGpxTrackSourceParser
{
    bool TryReadSource(IXmlReader reader, out TrackSource trackSource);
}

public interface IGpxVersionParser
{
    bool TryParse(string rawVersion, out Version version);
}
