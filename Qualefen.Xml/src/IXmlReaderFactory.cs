/*
 * Builds an IXmlReader that reads XML from a given stream.
 */
using System.IO;

namespace Qualefen.Xml
{
    public interface IXmlReaderFactory
    {
        IXmlReader Create(Stream stream);
    }
}
