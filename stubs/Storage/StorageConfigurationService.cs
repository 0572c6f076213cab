// Stands in for the maker's StorageConfigurationService (Shared.Storage): points storage at the target store named by
// the settings (DatabaseProvider, DatabaseConnectionString) and lets go of its file when stopped.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.Logging;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage.Sqlite;

namespace Shared.Storage
{
    public class StorageConfigurationService : IStartupService
    {
        private readonly GlobalAppSettings appSettings;
        private readonly ISqliteDatabaseProvider databaseProvider;

        public StorageConfigurationService(GlobalAppSettings appSettings, ISqliteDatabaseProvider databaseProvider)
        {
            this.appSettings = appSettings;
            this.databaseProvider = databaseProvider;
        }

        public Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            string provider = appSettings.GetSnapshot().Get<string>("DatabaseProvider");
            if (provider != null && provider != "Sqlite")
            {
                Log.Error("Unsupported database provider: " + provider + ".");
                return Task.FromResult(StartupServiceStartResult.Error);
            }
            // opening once creates the store file and proves the setting names a usable database
            using (SqliteConnection connection = databaseProvider.OpenConnection())
                Log.Info("Storage: {0}", connection.DataSource);
            return Task.FromResult(StartupServiceStartResult.Success);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            SqliteConnection.ClearAllPools();
            return Task.CompletedTask;
        }
    }
}
