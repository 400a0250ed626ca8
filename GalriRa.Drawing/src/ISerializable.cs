using System.IO;

namespace GalriRa.Drawing
{
	/// <summary>
	/// Serialization service.
	/// </summary>
	public interface ISerializable
	{
		/// <summary>
		/// Serializes to the specified <see cref="Stream"/>.
		/// </summary>
		/// <param name="stream">The <see cref="Stream"/> to serialize to.</param>
		void Serialize(Stream stream);
	}
}
