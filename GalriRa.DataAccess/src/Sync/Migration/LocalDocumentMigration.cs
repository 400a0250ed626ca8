using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using GalriRa.DataAccess.Migrations;
using GalriRa.Persistence.InternalDocuments;

using Qualefen;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Sync.Migration
{
  /// <summary>
  /// A service for managing a collection of <see cref="ILocalDocumentMigrator{TInternalDocument}" /> implementations.
  /// </summary>
  /// <typeparam name="TInternalDocument">The internal document type to which the service applies.</typeparam>
  /// <seealso cref="GalriRa.DataAccess.Migrations.ILocalDocumentMigration{TInternalDocument}" />
  public class LocalDocumentMigration<TInternalDocument> : ILocalDocumentMigration<TInternalDocument>
    where TInternalDocument : DocumentBase
  {
    /// <summary>
    /// Orders entries by minimum version; Register uses it to require ascending order.
    /// </summary>
    private static readonly Comparison<(int minVersion, Lazy<ILocalDocumentMigrator<TInternalDocument>> documentMigrator)> s_comparison =
      (x, y) => x.minVersion.CompareTo(y.minVersion);

    /// <summary>
    /// Compares an entry's minimum version with a target version, for the binary search in
    /// MigrateAsync.
    /// </summary>
    private static readonly HeterogeneousComparison<(int minVersion, Lazy<ILocalDocumentMigrator<TInternalDocument>> documentMigrator), int> s_comparisonVsTargetVersion =
      (x, y) => x.minVersion.CompareTo(y);

    private IReadOnlyList<(int minVersion, Lazy<ILocalDocumentMigrator<TInternalDocument>> documentMigrator)> m_documentMigrators;

    /// <summary>
    /// Initializes a new instance of the <see cref="LocalDocumentMigration{TInternalDocument}" /> class.
    /// </summary>
    public LocalDocumentMigration()
    {
    }

    /// <inheritdoc />
    /// <exception cref="ArgumentNullException"><para><c>migratorSet</c></para> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><c>migratorSet</c> is not in ascending order by min version.</exception>
    [Browsable(false)]
    public void Register(IReadOnlyList<(int minVersion, Func<ILocalDocumentMigrator<TInternalDocument>> migratorFactory)> migratorSet)
    {
      if (migratorSet == null)
      {
        throw new ArgumentNullException(nameof(migratorSet));
      }

      // Migrators are wrapped in Lazy so that each factory runs only on first use, and after that
      // one instance is shared by all documents.
      var items = migratorSet.Select(e => (e.minVersion, documentMigrator: new Lazy<ILocalDocumentMigrator<TInternalDocument>>(e.migratorFactory))).ToArray();
      if (!items.Ordered(s_comparison))
      {
        throw new ArgumentException($"{nameof(migratorSet)} must be in order.");
      }

      m_documentMigrators = items;
    }

    /// <inheritdoc />
    /// <exception cref="System.ArgumentNullException"><c>internalDocuments</c> is <c>null</c>.</exception>
    public async ValueTask MigrateAsync(IReadOnlyList<TInternalDocument> internalDocuments, int latestDocumentVersion)
    {
      if (internalDocuments == null)
      {
        throw new ArgumentNullException(nameof(internalDocuments));
      }

      // Register may be called again and replace the list, so a local copy keeps one document
      // batch on one list. With nothing registered this does nothing.
      var documentMigrators = m_documentMigrators;
      if (documentMigrators != null)
      {
        foreach (TInternalDocument internalDocument in internalDocuments)
        {
          // Finds the first migrator whose minimum version is above the document's version. For
          // example, version 3 with minimums [2,4,5] starts at index 1 (4).
          int fromMigratorIndex = documentMigrators.BinarySearchFirst<(int minVersion, Lazy<ILocalDocumentMigrator<TInternalDocument>> documentMigrator), int>(
            internalDocument.Version + 1,
            s_comparisonVsTargetVersion);
          // A miss returns the complement of the insertion point, so ~ turns it back into the
          // first higher index.
          if (fromMigratorIndex < 0)
          {
            fromMigratorIndex = ~fromMigratorIndex;
          }

          for (int i = fromMigratorIndex; i < documentMigrators.Count; i++)
          {
            await documentMigrators[i].documentMigrator.Value.MigrateAsync(internalDocument).ConfigureAwait(continueOnCapturedContext: false);
            // Each step leaves the document at its migrator's minimum version, so the next
            // migrator sees the version the one before it produced.
            internalDocument.Version = documentMigrators[i].minVersion;
          }

          // Every document ends at the latest version, also one that no migrator applied to.
          internalDocument.Version = latestDocumentVersion;
        }
      }
    }
  }
}
