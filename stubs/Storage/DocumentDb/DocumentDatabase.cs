// Stands in for the maker's document database (Shared.Storage.DocumentDb): documents are JSON rows of the table
// Documents (Name, Id, Key, PartitionKey, IndexValues, ExtraValues, Timestamp, CreatedUtcTime, UpdatedUtcTime, Json)
// in the target SQLite store. SqlDocumentDatabase is the one implementation; the calls without a transaction run in
// their own transaction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Shared.Storage.Databases;
using Shared.Storage.Sqlite;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Sqlite.Sequences;

namespace Shared.Storage.DocumentDb
{
    public class DocumentMetadata
    {
        public string Id { get; set; }
        public string Key { get; set; }
        public string Timestamp { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public DateTime UpdatedUtcTime { get; set; }
        public DateTime LastWriteUtcTime { get; set; }
    }

    public sealed class DocumentQuery
    {
        private DocumentQuery(string[] keys)
        {
            Keys = keys;
        }

        public static DocumentQuery All => new DocumentQuery(null);

        internal string[] Keys { get; }

        public DocumentQuery WithKeys(string[] keys) => new DocumentQuery(keys);
    }

    public abstract class DocumentDatabase
    {
        public abstract void Configure<T>(DocumentConfiguration<T> configuration);

        public abstract Task<T> CreateAsync<T>(T document, CancellationToken cancellationToken);

        public abstract Task<T> UpdateAsync<T>(T document, CancellationToken cancellationToken);
    }

    public class SqlDocumentDatabase : DocumentDatabase
    {
        private readonly SqliteDocumentDatabaseProvider provider;
        private readonly SqliteSequence sequence;
        private readonly Dictionary<Type, object> configurations = new Dictionary<Type, object>();

        public SqlDocumentDatabase(SqliteDocumentDatabaseProvider provider, SqliteSequence sequence)
        {
            this.provider = provider;
            this.sequence = sequence;
        }

        public override void Configure<T>(DocumentConfiguration<T> configuration)
        {
            lock (configurations)
                configurations[typeof(T)] = configuration;
        }

        public override Task<T> CreateAsync<T>(T document, CancellationToken cancellationToken) =>
            InOwnTransactionAsync(transaction => CreateAsync(transaction, document, cancellationToken));

        public override Task<T> UpdateAsync<T>(T document, CancellationToken cancellationToken) =>
            InOwnTransactionAsync(transaction => UpdateAsync(transaction, document, cancellationToken));

        public async Task<T> CreateAsync<T>(IDatabaseTransaction transaction, T document, CancellationToken cancellationToken)
        {
            DocumentConfiguration<T> configuration = GetConfiguration<T>();
            string idText = configuration.StringIdSelector?.Invoke(document);
            if (string.IsNullOrEmpty(idText))
            {
                int id = configuration.IdSelector?.Invoke(document) ?? 0;
                if (id == 0)
                    id = (int)await sequence.NextAsync(transaction, "Document." + configuration.Name, cancellationToken).ConfigureAwait(false);
                else
                    await sequence.RaiseToAsync(transaction, "Document." + configuration.Name, id, cancellationToken).ConfigureAwait(false);
                idText = id.ToString(CultureInfo.InvariantCulture);
            }
            DateTime now = DateTime.UtcNow;
            string createdText = configuration.CreatedUtcTimeSelector?.Invoke(document);
            DateTime created = DateTime.TryParse(createdText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime parsed) ? parsed : now;
            DateTime updated = configuration.UpdatedUtcTimeSelector == null || configuration.UpdatedUtcTimeSelector(document) == default(DateTime)
                ? now
                : configuration.UpdatedUtcTimeSelector(document);
            var metadata = CreateMetadata(idText, GetKey(configuration, document, idText), now, created, updated);

            T stored = Apply(configuration, document, metadata);
            metadata.Key = GetKey(configuration, stored, idText);
            await WriteAsync(transaction, configuration, stored, metadata, true, cancellationToken).ConfigureAwait(false);
            return stored;
        }

        public async Task<T> UpdateAsync<T>(IDatabaseTransaction transaction, T document, CancellationToken cancellationToken)
        {
            DocumentConfiguration<T> configuration = GetConfiguration<T>();
            var sqlite = (SqliteDatabaseTransaction)transaction;
            string id = configuration.StringIdSelector?.Invoke(document);
            if (string.IsNullOrEmpty(id) && (configuration.IdSelector?.Invoke(document) ?? 0) != 0)
                id = configuration.IdSelector(document).ToString(CultureInfo.InvariantCulture);
            SqliteCommand find;
            if (!string.IsNullOrEmpty(id))
                find = sqlite.CreateCommand("SELECT Id, Key, CreatedUtcTime FROM Documents WHERE Name = @Name AND Id = @Id",
                    DbQueryParameter.Create("Name", configuration.Name), DbQueryParameter.Create("Id", id));
            else if (configuration.KeySelector != null)
                find = sqlite.CreateCommand("SELECT Id, Key, CreatedUtcTime FROM Documents WHERE Name = @Name AND Key = @Key",
                    DbQueryParameter.Create("Name", configuration.Name), DbQueryParameter.Create("Key", configuration.EncodeKey(configuration.KeySelector(document))));
            else
                throw new InvalidOperationException("A " + configuration.Name + " document has neither an id nor a key to update it by.");

            string idText, key;
            DateTime created;
            using (find)
            using (SqliteDataReader reader = await find.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
            {
                if (!await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                    throw new InvalidOperationException("The " + configuration.Name + " document to update does not exist.");
                idText = reader.GetString(0);
                key = reader.IsDBNull(1) ? null : reader.GetString(1);
                created = DateTime.Parse(reader.GetString(2), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            DateTime now = DateTime.UtcNow;
            DateTime updated = configuration.UpdatedUtcTimeSelector == null || configuration.UpdatedUtcTimeSelector(document) == default(DateTime)
                ? now
                : configuration.UpdatedUtcTimeSelector(document);
            var metadata = CreateMetadata(idText, key, now, created, updated);
            T stored = Apply(configuration, document, metadata);
            await WriteAsync(transaction, configuration, stored, metadata, false, cancellationToken).ConfigureAwait(false);
            return stored;
        }

        public async Task<IEnumerable<T>> GetAsync<T>(IDatabaseTransaction transaction, DocumentQuery query, CancellationToken cancellationToken)
        {
            DocumentConfiguration<T> configuration = GetConfiguration<T>();
            var sqlite = (SqliteDatabaseTransaction)transaction;
            var parameters = new List<DbQueryParameter> { DbQueryParameter.Create("Name", configuration.Name) };
            string sql = "SELECT Id, Key, Timestamp, CreatedUtcTime, UpdatedUtcTime, Json FROM Documents WHERE Name = @Name";
            if (query.Keys != null)
            {
                string[] keys = query.Keys.Select(configuration.EncodeKey).ToArray();
                sql += " AND Key IN (" + string.Join(", ", keys.Select((k, i) => "@Key" + i)) + ")";
                parameters.AddRange(keys.Select((k, i) => DbQueryParameter.Create("Key" + i, k)));
            }
            sql += " ORDER BY rowid";

            var documents = new List<T>();
            using (SqliteCommand command = sqlite.CreateCommand(sql, parameters.ToArray()))
            using (SqliteDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
            {
                while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                {
                    var metadata = CreateMetadata(reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1),
                        DateTime.Parse(reader.GetString(2), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                        DateTime.Parse(reader.GetString(3), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                        DateTime.Parse(reader.GetString(4), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
                    documents.Add(Apply(configuration, JsonConvert.DeserializeObject<T>(reader.GetString(5)), metadata));
                }
            }
            return documents;
        }

        private async Task<T> InOwnTransactionAsync<T>(Func<IDatabaseTransaction, Task<T>> action)
        {
            using (IDatabaseTransaction transaction = provider.BeginTransaction())
            {
                T result = await action(transaction).ConfigureAwait(false);
                transaction.Commit();
                return result;
            }
        }

        private DocumentConfiguration<T> GetConfiguration<T>()
        {
            lock (configurations)
            {
                if (!configurations.TryGetValue(typeof(T), out object configuration))
                    configurations[typeof(T)] = configuration = DocumentConfiguration.Create<T>();
                return (DocumentConfiguration<T>)configuration;
            }
        }

        private static string GetKey<T>(DocumentConfiguration<T> configuration, T document, string id) =>
            configuration.KeySelector == null ? id : configuration.EncodeKey(configuration.KeySelector(document));

        private static DocumentMetadata CreateMetadata(string id, string key, DateTime timestamp, DateTime created, DateTime updated) =>
            new DocumentMetadata
            {
                Id = id,
                Key = key,
                Timestamp = timestamp.ToString("o", CultureInfo.InvariantCulture),
                CreatedOn = created,
                UpdatedOn = updated,
                UpdatedUtcTime = updated,
                LastWriteUtcTime = updated
            };

        private static T Apply<T>(DocumentConfiguration<T> configuration, T document, DocumentMetadata metadata) =>
            configuration.MetadataApplier == null ? document : configuration.MetadataApplier(document, metadata);

        private static Task<int> WriteAsync<T>(IDatabaseTransaction transaction, DocumentConfiguration<T> configuration, T document,
            DocumentMetadata metadata, bool insert, CancellationToken cancellationToken)
        {
            string sql = insert
                ? "INSERT INTO Documents (Name, Id, Key, PartitionKey, IndexValues, ExtraValues, Timestamp, CreatedUtcTime, UpdatedUtcTime, Json) "
                  + "VALUES (@Name, @Id, @Key, @PartitionKey, @IndexValues, @ExtraValues, @Timestamp, @CreatedUtcTime, @UpdatedUtcTime, @Json)"
                : "UPDATE Documents SET Key = @Key, PartitionKey = @PartitionKey, IndexValues = @IndexValues, ExtraValues = @ExtraValues, "
                  + "Timestamp = @Timestamp, CreatedUtcTime = @CreatedUtcTime, UpdatedUtcTime = @UpdatedUtcTime, Json = @Json WHERE Name = @Name AND Id = @Id";
            var parameters = new[]
            {
                DbQueryParameter.Create("Name", configuration.Name),
                DbQueryParameter.Create("Id", metadata.Id),
                DbQueryParameter.Create("Key", metadata.Key),
                DbQueryParameter.Create("PartitionKey", configuration.PartitionKeySelector?.Invoke(document)),
                DbQueryParameter.Create("IndexValues", configuration.IndexSelectors.Count == 0 ? null : JsonConvert.SerializeObject(configuration.IndexSelectors.Select(s => s(document)))),
                DbQueryParameter.Create("ExtraValues", configuration.ExtraValueSelectors.Count == 0 ? null : JsonConvert.SerializeObject(configuration.ExtraValueSelectors.Select(s => s(document)))),
                DbQueryParameter.Create("Timestamp", metadata.Timestamp),
                DbQueryParameter.Create("CreatedUtcTime", metadata.CreatedOn.ToString("o", CultureInfo.InvariantCulture)),
                DbQueryParameter.Create("UpdatedUtcTime", metadata.UpdatedUtcTime.ToString("o", CultureInfo.InvariantCulture)),
                DbQueryParameter.Create("Json", JsonConvert.SerializeObject(document))
            };
            return transaction.ExecuteNonQueryAsync(sql, parameters, cancellationToken);
        }
    }
}
