/*
 * Holds an immutable name, key and value. The constructor passes each argument through
 * ThrowIfNullOrWhiteSpace and stores what that returns.
 */
using Qualefen.Extensions;

namespace GalriRa.Mp4.v4.Boxes
{
    public class OutingProperty : IOutingProperty
    {
        public OutingProperty(
            string name,
            string key,
            string value)
        {
            Name = name.ThrowIfNullOrWhiteSpace(nameof(name));
            Key = key.ThrowIfNullOrWhiteSpace(nameof(key));
            Value = value.ThrowIfNullOrWhiteSpace(nameof(value));
        }

        public string Name { get; }

        public string Key { get; }

        public string Value { get; }
    }
}
