namespace Qualefen.Json
{
    /// <summary>
    /// Defines the core functionality to serialize and deserialize JSON.
    /// </summary>
    public interface IJsonSerializer
    {
        /// <summary>
        /// Deserializes JSON to the specified .NET type.
        /// </summary>
        /// <typeparam name="T">Type to deserialize.</typeparam>
        /// <param name="json">JSON string.</param>
        /// <returns>A deserialized representation of the specified JSON string.</returns>
        T Deserialize<T>(string json);

        /// <summary>
        /// Deserializes JSON from the specified file to the specified .NET type.
        /// </summary>
        /// <typeparam name="T">Type to deserialize.</typeparam>
        /// <param name="filePath">File path.</param>
        /// <returns>A deserialized representation of the specified JSON file.</returns>
        T DeserializeFromFile<T>(string filePath);

        /// <summary>
        /// Serializes the specified object to JSON.
        /// </summary>
        /// <param name="value">Object to serialize.</param>
        /// <returns>A serialized representation of the specified object.</returns>
        string Serialize(object value);
    }
}
