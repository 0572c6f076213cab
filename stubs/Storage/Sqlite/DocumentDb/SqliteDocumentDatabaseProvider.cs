// Stands in for the maker's SQLite document-database provider (Shared.Storage.Sqlite.DocumentDb): transactions on the
// target store for the document database.
using Shared.Storage.Databases;

namespace Shared.Storage.Sqlite.DocumentDb
{
    public class SqliteDocumentDatabaseProvider
    {
        private readonly ISqliteDatabaseProvider databaseProvider;

        public SqliteDocumentDatabaseProvider(ISqliteDatabaseProvider databaseProvider)
        {
            this.databaseProvider = databaseProvider;
        }

        public IDatabaseTransaction BeginTransaction() => new SqliteDatabaseTransaction(databaseProvider.OpenConnection());
    }
}
