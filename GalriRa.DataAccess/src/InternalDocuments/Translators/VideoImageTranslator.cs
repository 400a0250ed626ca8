using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using System;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
	/// <summary>
	/// Provides bi-directional translation between instances of
	/// <see cref="VideoImage" /> and <see cref="IVideoImage" />.
	/// </summary>
	/// <seealso cref="GalriRa.Persistence.InternalDocuments.Translators.IDocumentComponentTranslator&lt;GalriRa.DataAccess.InternalDocuments.VideoImage, GalriRa.DataAccess.Documents.IVideoImage&gt;" />
	public class VideoImageTranslator : IVideoImageTranslator
	{
		/// <summary>
		/// A delegate that builds the in-memory frame from a file name and a position.
		/// </summary>
		private readonly VideoImageFactory m_videoImageFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="VideoImageTranslator" /> class.
		/// </summary>
		/// <param name="videoImageFactory">The video image factory.</param>
		/// <exception cref="ArgumentNullException">videoImageFactory</exception>
		public VideoImageTranslator(VideoImageFactory videoImageFactory)
		{
			m_videoImageFactory = videoImageFactory ?? throw new ArgumentNullException(nameof(videoImageFactory));
		}

		/// <summary>
		/// Translates from the specified internal document component.
		/// </summary>
		/// <param name="internalDocumentComponent">The internal document component.</param>
		/// <exception cref="ArgumentNullException">internalDocumentComponent</exception>
		public IVideoImage TranslateFrom(VideoImage internalDocumentComponent)
		{
			if (internalDocumentComponent == null)
				throw new ArgumentNullException(nameof(internalDocumentComponent));

			// FileName is passed as the first argument and Position as the second.
			return m_videoImageFactory(internalDocumentComponent.FileName, internalDocumentComponent.Position);
		}

		/// <summary>
		/// Translates to the specified document component.
		/// </summary>
		/// <param name="documentComponent">The document component.</param>
		/// <exception cref="ArgumentNullException">documentComponent</exception>
		public VideoImage TranslateTo(IVideoImage documentComponent)
		{
			if (documentComponent == null)
				throw new ArgumentNullException(nameof(documentComponent));

			// The document's Attachment becomes the stored FileName, and reading passes FileName
			// back to the factory. Both must hold the same value for a frame to round-trip.
			return new VideoImage
			{
				FileName = documentComponent.Attachment,
				Position = documentComponent.Position,
			};
		}
	}
}
