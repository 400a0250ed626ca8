using Newtonsoft.Json;
using System;

namespace Qualefen.Json
{
    /// <summary>
    /// Defines a mechanism to serialize and deserialize JSON with Newtonsoft.
    /// </summary>
    public class JsonSerializer : IJsonSerializer
    {
        /// <summary>
        /// Deserializes JSON to the specified .NET type.
        /// </summary>
        /// <typeparam name="T">Type to deserialize.</typeparam>
        /// <param name="json">JSON string.</param>
        /// <returns>A deserialized representation of the specified JSON string.</returns>
        public T Deserialize<T>(string json)
        {
            // Only null, empty or whitespace is rejected here. Malformed JSON fails inside
            // JsonConvert.
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("Must not be null, empty or whitespace.", nameof(json));

            // Uses the static JsonConvert, so the process-wide DefaultSettings apply here. With
            // the build callback, null values are skipped and circular references are ignored.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Deserializes JSON from the specified file to the specified .NET type.
        /// </summary>
        /// <typeparam name="T">Type to deserialize.</typeparam>
        /// <param name="filePath">File path.</param>
        /// <returns>A deserialized representation of the specified JSON file.</returns>
        public T DeserializeFromFile<T>(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) throw new ArgumentException("Must not be null, empty or whitespace.", nameof(filePath));

            // The whole file is read into memory first. A missing file or bad path raises the file
            // system's exception, not an ArgumentException.
            return JsonConvert.DeserializeObject<T>(System.IO.File.ReadAllText(filePath));
        }

        /// <summary>
        /// Serializes the specified object to JSON.
        /// </summary>
        /// <param name="value">Object to serialize.</param>
        /// <returns>A serialized representation of the specified object.</returns>
        public string Serialize(object value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Null is rejected above, but null properties inside the value are dropped from the
            // output once the defaults are set.
            return JsonConvert.SerializeObject(value);
        }
    }
}
