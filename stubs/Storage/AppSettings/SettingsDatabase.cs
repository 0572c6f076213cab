// Stands in for the maker's settings store (Shared.Storage.AppSettings.SettingsDatabase): DynamicSettings saved as
// name/value rows of the table Settings (text as is, anything else as JSON).
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Oblatix.ManicTime.Shared;
using Shared.Storage.Databases;
using Shared.Storage.Sqlite;
using Shared.Storage.Sqlite.DocumentDb;

namespace Shared.Storage.AppSettings
{
    public class SettingsDatabase
    {
        private readonly SqliteDocumentDatabaseProvider provider;

        public SettingsDatabase(SqliteDocumentDatabaseProvider provider)
        {
            this.provider = provider;
        }

        public async Task SaveAsync(DynamicSettings settings, CancellationToken cancellationToken)
        {
            using (IDatabaseTransaction transaction = provider.BeginTransaction())
            {
                foreach (KeyValuePair<string, object> setting in settings)
                {
                    object value = setting.Value == null || setting.Value is string ? setting.Value : JsonConvert.SerializeObject(setting.Value);
                    await transaction.ExecuteNonQueryAsync(
                        "INSERT INTO Settings (Name, Value) VALUES (@Name, @Value) ON CONFLICT(Name) DO UPDATE SET Value = excluded.Value",
                        new[] { DbQueryParameter.Create("Name", setting.Key), DbQueryParameter.Create("Value", value) },
                        cancellationToken).ConfigureAwait(false);
                }
                transaction.Commit();
            }
        }
    }
}
