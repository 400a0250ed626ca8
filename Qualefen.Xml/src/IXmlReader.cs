/*
 * Abstracts forward-only XML reading: advance node by node, inspect the current node, and pull
 * attribute doubles or typed element content, reporting parse failure as false.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Qualefen.Xml
{
    public interface IXmlReader : IDisposable
    {
        bool Read();
        string Name { get; }
        bool IsStartElement();
        bool TryGetAttributeAsDouble(string name, out double value);
        bool TryGetAttributeAsDouble(string name, NumberStyles style, IFormatProvider provider, out double value);
        bool TryReadContent<T>(out T value);
        XmlNodeType NodeType { get; }
    }
}
