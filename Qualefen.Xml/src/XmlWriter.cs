/*
 * Adapts System.Xml.XmlWriter to IXmlWriter, forwarding each write to the inner writer's async
 * method with no prefix; only start elements carry a namespace. The factory creates the inner
 * writer from a stream, and disposal passes to it once.
 */
using System;
using System.Threading.Tasks;
using System.Xml;

namespace Qualefen.Xml
{
    public class XmlWriter : IXmlWriter
    {
        private bool m_disposed;
        private readonly System.Xml.XmlWriter m_systemXmlWriter;

        internal XmlWriter(System.Xml.XmlWriter xmlWriter)
        {
            m_systemXmlWriter = xmlWriter;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed && disposing)
            {
                m_disposed = true;
                m_systemXmlWriter.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public Task WriteStartElementAsync(string elementName, string ns = null)
        {
            return m_systemXmlWriter.WriteStartElementAsync(null, elementName, ns);
        }

        public Task WriteEndElementAsync()
        {
            return m_systemXmlWriter.WriteEndElementAsync();
        }

        public Task WriteAttributeAsStringAsync(string elementName, string value)
        {
            // elementName is used as the attribute's local name on the currently open element.
            return m_systemXmlWriter.WriteAttributeStringAsync(null, elementName, null, value);
        }

        public Task WriteElementAsync<TValue>(string elementName, TValue value)
        {
            // The text is value.ToString(), so numbers such as double follow the current culture,
            // and a null reference value throws before anything is written.
            return m_systemXmlWriter.WriteElementStringAsync(null, elementName, null, value.ToString());
        }

        public void Close()
        {
            m_systemXmlWriter.Close();
        }
    }

    public class XmlWriterFactory : IXmlWriterFactory
    {
        public IXmlWriter Create(System.IO.Stream stream, XmlWriterSettings settings)
        {
            return new XmlWriter(System.Xml.XmlWriter.Create(stream, settings));
        }

        public IXmlWriter Create(System.IO.Stream stream)
        {
            // System.Xml async writes need Async set, which this overload does; the other overload
            // passes settings unchanged, so its callers must set it themselves.
            return new XmlWriter(System.Xml.XmlWriter.Create(stream, new XmlWriterSettings { Async = true }));
        }
    }
}
