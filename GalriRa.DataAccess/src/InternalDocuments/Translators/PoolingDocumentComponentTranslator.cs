using GalriRa.Persistence.InternalDocuments.Translators;
using Qualefen.Caching;
using System;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
	/// <summary>
	/// Provides a document component translator that pools the components it translates from.
	/// </summary>
	public class PoolingDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent> : IPoolingDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent>
		where TInternalDocumentComponent : class,
	IEquatable<TInternalDocumentComponent>
		where TDocumentComponent : class
	{
		private readonly IDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent> m_translator;
		/// <summary>
		/// The pool is keyed by the internal component, so its Equals and GetHashCode decide which
		/// components share one translated object.
		/// </summary>
		private readonly ICache<TInternalDocumentComponent, TDocumentComponent> m_pool;

		/// <summary>
		/// Initializes a new instance of the <see cref="PoolingDocumentComponentTranslator{TInternalDocumentComponent, TDocumentComponent}" /> class.
		/// </summary>
		/// <param name="translator">The translator.</param>
		/// <param name="pool">The pool.</param>
		/// <exception cref="ArgumentNullException">
		/// translator
		/// or
		/// pool
		/// </exception>
		public PoolingDocumentComponentTranslator(
			IDocumentComponentTranslator<TInternalDocumentComponent, TDocumentComponent> translator, 
			ICache<TInternalDocumentComponent, TDocumentComponent> pool)
		{
			m_translator = translator ?? throw new ArgumentNullException(nameof(translator));
			m_pool = pool ?? throw new ArgumentNullException(nameof(pool));
		}

		/// <summary>
		/// Translates from the specified internal document component.
		/// </summary>
		/// <param name="internalDocumentComponent">The internal document component.</param>
		public TDocumentComponent TranslateFrom(TInternalDocumentComponent internalDocumentComponent)
		{
			// On a miss, the translated result is stored before it is returned. Equal internal
			// components then always receive the same translated instance, not a copy.
			if (!m_pool.TryGetValue(internalDocumentComponent, out var documentComponent))
				m_pool[internalDocumentComponent] = documentComponent = m_translator.TranslateFrom(internalDocumentComponent);
			return documentComponent;
		}

		/// <summary>
		/// Translates to the specified document component.
		/// </summary>
		/// <param name="documentComponent">The document component.</param>
		public TInternalDocumentComponent TranslateTo(TDocumentComponent documentComponent)
		{
			// Translating back is not pooled, so every call produces a new internal component.
			return m_translator.TranslateTo(documentComponent);
		}
	}
}
