/*
 * Sets the wire layout every outing property shares. Write checks its arguments, writes the tag as
 * a null-terminated UTF-8 string and the property type as a 32-bit unsigned int, then calls the
 * abstract WriteProperty, which each concrete writer overrides to write the value bytes.
 */
using Qualefen;
using Qualefen.Attributes;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public abstract class BoxOutingPropertyWriter : IBoxOutingPropertyWriter
	{
		/// <inheritdoc />
		public void Write(IBoxOutingProperty outingProperty, IStreamWriter streamWriter)
		{
			_ = outingProperty.ThrowIfNull(nameof(outingProperty));
			_ = streamWriter.ThrowIfNull(nameof(streamWriter));

			// key name (as null-terminated UTF-8 string)
			streamWriter.WriteNullTerminatedUtf8String(outingProperty.Tag);

			// property type as uint
			streamWriter.WriteUnsignedInt((uint)outingProperty.PropertyType);

			// property written
			WriteProperty(outingProperty, streamWriter);
		}

		/// <summary>
		/// When overridden write the property.
		/// </summary>
		protected abstract void WriteProperty([ValidatedNotNull] IBoxOutingProperty outingProperty, [ValidatedNotNull] IStreamWriter streamWriter);
	}

	/// <summary>
	/// The typed Write overload only forwards to the untyped path and adds no checks of its own.
	/// Subclasses must still override WriteProperty.
	/// </summary>
	public abstract class BoxOutingPropertyWriter<T> : BoxOutingPropertyWriter, IBoxOutingPropertyWriter<T>
	{
		/// <inheritdoc />
		protected abstract override void WriteProperty([ValidatedNotNull] IBoxOutingProperty outingProperty, [ValidatedNotNull] IStreamWriter streamWriter);

		/// <inheritdoc />
		public void Write(IBoxOutingProperty<T> outingProperty, IStreamWriter streamWriter) => base.Write(outingProperty, streamWriter);
	}
}
