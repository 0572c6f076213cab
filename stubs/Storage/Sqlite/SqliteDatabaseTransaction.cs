// Stands in for the maker's SQLite transaction (Shared.Storage.Sqlite): one connection with one transaction; disposing
// without Commit rolls back, and the connection is closed.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Shared.Storage.Databases;

namespace Shared.Storage.Sqlite
{
    internal sealed class SqliteDatabaseTransaction : IDatabaseTransaction
    {
        private bool committed;

        public SqliteDatabaseTransaction(SqliteConnection connection)
        {
            Connection = connection;
            Transaction = connection.BeginTransaction();
        }

        public SqliteConnection Connection { get; }

        public SqliteTransaction Transaction { get; }

        public SqliteCommand CreateCommand(string sql, params DbQueryParameter[] parameters)
        {
            SqliteCommand command = Connection.CreateCommand();
            command.Transaction = Transaction;
            command.CommandText = sql;
            foreach (DbQueryParameter parameter in parameters)
                command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? System.DBNull.Value);
            return command;
        }

        public void Commit()
        {
            Transaction.Commit();
            committed = true;
        }

        public async Task<int> ExecuteNonQueryAsync(string sql, DbQueryParameter[] parameters, CancellationToken cancellationToken)
        {
            using (SqliteCommand command = CreateCommand(sql, parameters ?? new DbQueryParameter[0]))
                return await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        public async Task InsertAsync(DbTable table, DbRow[] rows, CancellationToken cancellationToken)
        {
            string sql = "INSERT INTO [" + table.Name + "] (" + string.Join(", ", table.Columns.Select(c => "[" + c + "]")) + ") VALUES ("
                + string.Join(", ", table.Columns.Select((c, i) => "@p" + i)) + ")";
            foreach (DbRow row in rows)
            {
                DbQueryParameter[] parameters = row.Values.Select((v, i) => DbQueryParameter.Create("p" + i, v)).ToArray();
                await ExecuteNonQueryAsync(sql, parameters, cancellationToken).ConfigureAwait(false);
            }
        }

        public void Dispose()
        {
            if (!committed)
                Transaction.Rollback();
            Transaction.Dispose();
            Connection.Dispose();
        }
    }
}
