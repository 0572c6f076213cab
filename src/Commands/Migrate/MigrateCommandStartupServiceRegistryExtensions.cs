/*
 * Adds the migrate command's four startup services to a registry and returns that registry, so the
 * call can be chained.
 */
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage;
using Shared.Storage.DatabaseInitialization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public static class MigrateCommandStartupServiceRegistryExtensions
    {
        public static IStartupServiceRegistry AddMigrateCommandStartupServices(this IStartupServiceRegistry startupServiceRegistry)
        {
            // The services are added in this sequence; the configuration service is the one that
            // registers MigrateConfiguration and writes the storage settings.
            return startupServiceRegistry

                .Add<MigrateConfigurationStartupService>()

                .Add<StorageConfigurationService>()

                .Add<DatabaseInitializationService>()

                .Add<MigrationStartupService>();
        }
    }
}
