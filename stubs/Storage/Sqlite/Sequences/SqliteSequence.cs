// Stands in for the maker's SQLite sequences (Shared.Storage.Sqlite.Sequences): named counters in the table
// Sequences (Name, Value), also written by the program's SetSequenceAsync.
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.Databases;

namespace Shared.Storage.Sqlite.Sequences
{
    public class SqliteSequence
    {
        public async Task<long> NextAsync(IDatabaseTransaction transaction, string name, CancellationToken cancellationToken)
        {
            var sqlite = (SqliteDatabaseTransaction)transaction;
            var parameters = new[] { DbQueryParameter.Create("Name", name) };
            await sqlite.ExecuteNonQueryAsync(
                "INSERT INTO Sequences (Name, Value) VALUES (@Name, 1) ON CONFLICT(Name) DO UPDATE SET Value = Value + 1",
                parameters, cancellationToken).ConfigureAwait(false);
            using (var command = sqlite.CreateCommand("SELECT Value FROM Sequences WHERE Name = @Name", parameters))
                return (long)await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);
        }

        // a value taken from outside (a given id) is never handed out again
        public Task RaiseToAsync(IDatabaseTransaction transaction, string name, long value, CancellationToken cancellationToken) =>
            transaction.ExecuteNonQueryAsync(
                "INSERT INTO Sequences (Name, Value) VALUES (@Name, @Value) ON CONFLICT(Name) DO UPDATE SET Value = MAX(Value, excluded.Value)",
                new[] { DbQueryParameter.Create("Name", name), DbQueryParameter.Create("Value", value) }, cancellationToken);
    }
}
