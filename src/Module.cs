/*
 * Registers the migrator's services with Autofac and supplies an in-memory settings source whose
 * contents can be swapped at runtime. Most storage databases are registered as single instances,
 * so every consumer in one container shares the same object. The import sink and the startup
 * services are built anew on each resolution. The settings source keeps whatever DynamicSettings
 * it was last given and finishes updates at once.
 */
using System.Threading.Tasks;
using Autofac;
using Autofac.Builder;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.Logging;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using Shared.Storage;
using Shared.Storage.AppSettings;
using Shared.Storage.DocumentDb;
using Shared.Storage.QuickBooksSettings;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Sqlite.Sequences;
using Shared.Storage.Sqlite;
using Shared.Storage.Timesheets;

namespace ManicTime.Client.Win.Migrator
{
    public class MigratorModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One controller per container, shared by every component that depends on it.
            builder.RegisterType<ApplicationController>().SingleInstance();

            // The snapshot interface is served by resolving GlobalAppSettings, so
            // GlobalAppSettings must itself be resolvable from the container.
            builder.Register<IGlobalAppSettingsSnapshot>(c => c.Resolve<GlobalAppSettings>());

            // Exposed both as DocumentDatabase and as SqlDocumentDatabase; with SingleInstance,
            // both service types return the same object.
            builder.Register(c => new SqlDocumentDatabase(c.Resolve<SqliteDocumentDatabaseProvider>(), c.Resolve<SqliteSequence>())).As<DocumentDatabase>().AsSelf().SingleInstance();
            builder.RegisterType<TargetCoreDatabase>().SingleInstance();
            builder.RegisterType<StatisticsDatabase>().SingleInstance();
            builder.RegisterType<TimesheetDatabase>().SingleInstance();
            builder.RegisterType<SettingsDatabase>().SingleInstance();
            builder.RegisterType<LastActiveTagDatabase>().SingleInstance();
            builder.RegisterType<RecentSearchesDatabase>().SingleInstance();
            builder.RegisterType<QuickBooksSettingsDatabase>().SingleInstance();
            builder.RegisterType<TagSourceInstanceDatabase>().SingleInstance();
            builder.RegisterType<TagCombinationListDatabase>().SingleInstance();

            // Registered only as ImportSink and not as itself, with no lifetime set, so each
            // resolution yields a new codec.
            builder.RegisterType<ProtectedStringCodec>().As<ImportSink>();
            builder.RegisterType<ProgressReport>().SingleInstance();
            // These startup services are created per resolution, not shared.
            builder.RegisterType<MigrateConfigurationStartupService>();
            builder.RegisterType<MigrationStartupService>();
        }
    }

    public class MigratorSettingsSourceSource : MemorySettingsSource, IDynamicSettingsSourceUpdater
    {
        public MigratorSettingsSourceSource(DynamicSettings settings)
            : base(settings)
        {
        }

        public Task UpdateAsync(DynamicSettings settings, System.Threading.CancellationToken cancellationToken)
        {
            // Replaces the whole settings reference rather than merging, and returns an already
            // completed task, so the token has nothing to cancel.
            Settings = settings;
            return Task.FromResult(true);
        }
    }
}
