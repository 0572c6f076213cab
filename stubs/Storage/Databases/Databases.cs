// Stands in for the maker's Shared.Storage.Databases: a database transaction with plain SQL and row inserts, query
// parameters, rows and tables.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Shared.Storage.Databases
{
    public interface IDatabaseTransaction : IDisposable
    {
        void Commit();

        Task<int> ExecuteNonQueryAsync(string sql, DbQueryParameter[] parameters, CancellationToken cancellationToken);

        Task InsertAsync(DbTable table, DbRow[] rows, CancellationToken cancellationToken);
    }

    public sealed class DbQueryParameter
    {
        private DbQueryParameter(string name, object value)
        {
            Name = name.StartsWith("@", StringComparison.Ordinal) ? name : "@" + name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }

        public static DbQueryParameter Create(string name, object value) => new DbQueryParameter(name, value);
    }

    public sealed class DbRow
    {
        public DbRow(object[] values)
        {
            Values = values;
        }

        public object[] Values { get; }
    }

    public sealed class DbTable
    {
        public DbTable(string name, params string[] columns)
        {
            Name = name;
            Columns = columns;
        }

        public string Name { get; }

        public string[] Columns { get; }
    }
}
