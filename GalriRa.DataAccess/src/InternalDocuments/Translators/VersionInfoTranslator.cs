using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using System;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
	/// <summary>
	/// Provides bi-directional translation between instances of
	/// <see cref="VersionInfo" /> and <see cref="IVersionInfo" />.
	/// </summary>
	/// <seealso cref="GalriRa.Persistence.InternalDocuments.Translators.IDocumentComponentTranslator&lt;GalriRa.DataAccess.InternalDocuments.VersionInfo, GalriRa.DataAccess.Documents.IVersionInfo&gt;" />
	public class VersionInfoTranslator : IVersionInfoTranslator
	{
		/// <summary>
		/// A delegate, not a type, that builds the in-memory version value from a name and a
		/// version.
		/// </summary>
		private readonly VersionInfoFactory m_versionInfoFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="VersionInfoTranslator" /> class.
		/// </summary>
		/// <param name="versionInfoFactory">The version information factory.</param>
		/// <exception cref="ArgumentNullException">versionInfoFactory</exception>
		public VersionInfoTranslator(VersionInfoFactory versionInfoFactory)
		{
			m_versionInfoFactory = versionInfoFactory ?? throw new ArgumentNullException(nameof(versionInfoFactory));
		}

		/// <summary>
		/// Translates from the specified internal document component.
		/// </summary>
		/// <param name="internalDocumentComponent">The internal document component.</param>
		/// <exception cref="ArgumentNullException">internalDocumentComponent</exception>
		public IVersionInfo TranslateFrom(VersionInfo internalDocumentComponent)
		{
			if (internalDocumentComponent == null)
				throw new ArgumentNullException(nameof(internalDocumentComponent));

			// The arguments are passed as name then version, and that order must match the
			// factory's signature.
			return m_versionInfoFactory(internalDocumentComponent.Name, internalDocumentComponent.Version);
		}

		/// <summary>
		/// Translates to the specified document component.
		/// </summary>
		/// <param name="documentComponent">The document component.</param>
		/// <exception cref="ArgumentNullException">documentComponent</exception>
		public VersionInfo TranslateTo(IVersionInfo documentComponent)
		{
			if (documentComponent == null)
				throw new ArgumentNullException(nameof(documentComponent));

			// Name and Version are copied as they are, so null values are written unchanged.
			return new VersionInfo
			{
				Version = documentComponent.Version,
				Name = documentComponent.Name,
			};
		}
	}
}
