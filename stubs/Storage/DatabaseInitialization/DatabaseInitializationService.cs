// Stands in for the maker's DatabaseInitializationService (Shared.Storage.DatabaseInitialization): creates the target
// store's fixed tables (documents, settings, sequences, entity-key index); change-log tables come with each change log.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage.Sqlite;

namespace Shared.Storage.DatabaseInitialization
{
    public class DatabaseInitializationService : IStartupService
    {
        private static readonly string[] Schema =
        {
            "CREATE TABLE IF NOT EXISTS Documents (Name TEXT NOT NULL, Id TEXT NOT NULL, Key TEXT, PartitionKey TEXT, IndexValues TEXT, "
                + "ExtraValues TEXT, Timestamp TEXT NOT NULL, CreatedUtcTime TEXT NOT NULL, UpdatedUtcTime TEXT NOT NULL, Json TEXT NOT NULL, PRIMARY KEY (Name, Id))",
            "CREATE INDEX IF NOT EXISTS IX_Documents_Key ON Documents (Name, Key)",
            "CREATE TABLE IF NOT EXISTS Settings (Name TEXT NOT NULL PRIMARY KEY, Value TEXT)",
            "CREATE TABLE IF NOT EXISTS Sequences (Name TEXT NOT NULL PRIMARY KEY, Value INTEGER NOT NULL)",
            "CREATE TABLE IF NOT EXISTS EntityKeyIndex (ChangeLogKey TEXT NOT NULL, EntityType TEXT NOT NULL, Key TEXT, EntityId INTEGER NOT NULL, ChangeId INTEGER NOT NULL)"
        };

        private readonly ISqliteDatabaseProvider databaseProvider;

        public DatabaseInitializationService(ISqliteDatabaseProvider databaseProvider)
        {
            this.databaseProvider = databaseProvider;
        }

        public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            using (SqliteConnection connection = databaseProvider.OpenConnection())
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                foreach (string sql in Schema)
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = sql;
                        await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
                    }
                }
                transaction.Commit();
            }
            return StartupServiceStartResult.Success;
        }

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
