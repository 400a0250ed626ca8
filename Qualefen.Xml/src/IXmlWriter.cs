/*
 * Abstracts XML output as awaitable writes of elements, attributes and end tags, with Close and
 * Dispose to finish the underlying writer.
 */
using System;
using System.Threading.Tasks;

namespace Qualefen.Xml
{
    public interface IXmlWriter : IDisposable
    {
        Task WriteStartElementAsync(string elementName, string ns = null);
        Task WriteElementAsync<TValue>(string elementName, TValue value);
        Task WriteAttributeAsStringAsync(string elementName, string value);
        Task WriteEndElementAsync();
        void Close();
    }
}
