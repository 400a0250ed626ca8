/*
 * Builds an IXmlWriter over a stream, optionally with caller-supplied writer settings.
 */
using System.IO;
using System.Xml;

namespace Qualefen.Xml
{
    public interface IXmlWriterFactory
    {
        IXmlWriter Create(Stream stream);
        IXmlWriter Create(Stream stream, XmlWriterSettings settings);
    }
}
