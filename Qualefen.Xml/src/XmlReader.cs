/*
 * Adapts System.Xml.XmlReader to IXmlReader: the factory wraps a reader built from a stream,
 * navigation calls pass straight through, and the parsing helpers turn conversion failures into a
 * false result instead of an exception. Disposing the wrapper disposes the inner reader once.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Qualefen.Xml
{
    public class XmlReader : IXmlReader
    {
        private bool m_disposed;
        private readonly System.Xml.XmlReader m_xmlReader;

        internal XmlReader(System.Xml.XmlReader xmlReader)
        {
            m_xmlReader = xmlReader;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls release the inner reader only once; the false
            // path does nothing.
            if (!m_disposed && disposing)
            {
                m_disposed = true;
                m_xmlReader.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool TryGetAttributeAsDouble(string name, out double value)
        {
            return TryGetAttributeAsDouble(name, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public bool TryGetAttributeAsDouble(string name, NumberStyles style, IFormatProvider provider, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }
            // GetAttribute yields null for a missing attribute, which TryParse rejects, so value
            // stays 0; with the default invariant Float style "2.5" parses but "2,5" fails.
            return double.TryParse(m_xmlReader.GetAttribute(name), style, provider, out value);
        }

        public bool TryReadContent<T>(out T value)
        {
            value = default(T);

            try
            {
                // On success the inner reader has moved past the element's end tag. Exceptions
                // other than the three caught kinds still propagate.
                value = (T) m_xmlReader.ReadElementContentAs(typeof (T), null);
                return true;
            }
            catch (Exception e) when (e is InvalidOperationException || e is XmlException || e is OverflowException)
            {
                return false;
            }
        }

        public bool Read()
        {
            return m_xmlReader.Read();
        }

        public bool IsStartElement()
        {
            return m_xmlReader.IsStartElement();
        }

        public string Name => m_xmlReader.Name;
        public XmlNodeType NodeType => m_xmlReader.NodeType;
    }

   public class XmlReaderFactory : IXmlReaderFactory
    {
        public IXmlReader Create(System.IO.Stream stream)
        {
            return new XmlReader(System.Xml.XmlReader.Create(stream));
        }
    }
}
