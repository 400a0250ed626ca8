/*
 * Document migration contract: Register receives migrator factories paired with minimum versions,
 * and MigrateAsync processes a list of documents against a latest version number.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using GalriRa.DataAccess.Migrations;
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.Sync.Migration
{
	public interface ILocalDocumentMigration<TInternalDocument> where TInternalDocument : DocumentBase
	{
		[Browsable(false)]
		void Register(IReadOnlyList<(int minVersion, System.Func<ILocalDocumentMigrator<TInternalDocument>> migratorFactory)> migratorSet);

		ValueTask MigrateAsync(IReadOnlyList<TInternalDocument> internalDocuments, int latestDocumentVersion);
	}
}
