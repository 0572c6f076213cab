// Stands in for the maker's own Autofac registrations: the library services the program resolves.
using Autofac;
using Oblatix.ManicTime.Shared.DeviceInformation;
using Oblatix.ManicTime.Shared.Ioc;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage;
using Shared.Storage.DatabaseInitialization;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Sqlite;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Sqlite.Sequences;
using Shared.Storage.Timelines;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;

namespace Oblatix.ManicTime.Shared
{
    public class SharedLibraryModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<StartupServiceController>().SingleInstance();
            builder.RegisterType<StartupServiceRegistry>().As<IStartupServiceRegistry>().SingleInstance();
            builder.RegisterType<AutofacServiceLocator>().As<IServiceLocator>();
            builder.RegisterType<SqliteConnectionStringFactory>().As<ISqliteConnectionStringFactory>().SingleInstance();
            builder.RegisterType<TempFileHandler>().SingleInstance();
            builder.RegisterType<SqliteSqlDatabaseProvider>().SingleInstance();
            builder.RegisterType<SqliteDocumentDatabaseProvider>().SingleInstance();
            builder.RegisterType<SqliteSequence>().SingleInstance();
            builder.RegisterType<DeviceInfoReader>().As<IDeviceInfoReader>().SingleInstance();
            builder.RegisterType<TimelineService>().As<ITimelineService>().SingleInstance();
            builder.RegisterType<ChangeLogEntityKeyIndexDatabase>().As<IChangeLogEntityKeyIndexDatabase>().SingleInstance();
            builder.RegisterType<SqlTimelineDatabaseProvider>().As<ISqlTimelineDatabaseProvider>().SingleInstance();
            builder.RegisterType<StorageConfigurationService>();
            builder.RegisterType<DatabaseInitializationService>();
        }
    }
}
