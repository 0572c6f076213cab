// Stands in for the maker's SQLite storage (Shared.Storage.Sqlite): the connection-string factory, the provider of
// connections to the target store (its connection string is the "DatabaseConnectionString" setting, read each time a
// connection is opened) and the SQL database provider.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Oblatix.ManicTime.Shared.AppSettings;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql;

namespace Shared.Storage.Sqlite
{
    public interface ISqliteConnectionStringFactory
    {
        string CreateConnectionString(string databasePath, string password, bool create);
    }

    public class SqliteConnectionStringFactory : ISqliteConnectionStringFactory
    {
        public string CreateConnectionString(string databasePath, string password, bool create)
        {
            var builder = new SqliteConnectionStringBuilder
            {
                DataSource = databasePath,
                Mode = create ? SqliteOpenMode.ReadWriteCreate : SqliteOpenMode.ReadWrite
            };
            return builder.ToString();
        }
    }

    public interface ISqliteDatabaseProvider
    {
        SqliteConnection OpenConnection();
    }

    public class SqliteDatabaseProvider : ISqliteDatabaseProvider
    {
        public const string ConnectionStringSetting = "DatabaseConnectionString";

        private readonly GlobalAppSettings appSettings;

        public SqliteDatabaseProvider(GlobalAppSettings appSettings)
        {
            this.appSettings = appSettings;
        }

        public SqliteConnection OpenConnection()
        {
            string connectionString = appSettings.GetSnapshot().Get<string>(ConnectionStringSetting);
            if (string.IsNullOrEmpty(connectionString))
                throw new System.InvalidOperationException("Storage is not configured: the setting " + ConnectionStringSetting + " is empty.");
            var connection = new SqliteConnection(connectionString);
            connection.Open();
            return connection;
        }
    }

    public class SqliteDatabaseOptions
    {
        public SqliteDatabaseOptions(string connectionString, string name, object extra)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }
    }

    public class SqliteSqlDatabaseProvider
    {
        public ISqlDatabase Create(SqliteDatabaseOptions options) => new SqliteSqlDatabase(options.ConnectionString);

        private sealed class SqliteSqlDatabase : ISqlDatabase
        {
            private readonly string connectionString;

            public SqliteSqlDatabase(string connectionString)
            {
                this.connectionString = connectionString;
            }

            public async Task<IDatabaseTransaction> BeginTransactionAsync(CancellationToken cancellationToken)
            {
                var connection = new SqliteConnection(connectionString);
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                return new SqliteDatabaseTransaction(connection);
            }
        }
    }
}
