/*
 * Prepares a migration run. StartAsync reads app settings to find the source and core database
 * paths, and stops with an error if the source file is missing. It then registers a
 * MigrateConfiguration in the container, checks the source database with its password, and copies
 * the source into the database directory while reporting progress. Finally it deletes any old
 * target core file and saves a connection string to it in the settings. After a successful
 * migration, StopAsync copies the target core file over the data-directory one. StopAsync reads
 * the paths that StartAsync stored in fields, so StartAsync must run first.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Infrastructure.ConsoleWriting;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage.Sqlite;
using FileCopier = ManicTime.Client.Win.Migrator.Infrastructure.FileHelper;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public class MigrateConfigurationStartupService : IStartupService
    {
        private const string TargetManicTimeOriginalFileName = "ManicTime.sdf";
        private const string TargetManicTimeCoreFileName = "ManicTimeCore.db";
        private readonly GlobalAppSettings appSettings;
        private readonly ISqliteConnectionStringFactory sqliteConnectionStringFactory;
        private readonly IContainer container;
        private readonly ProgressReport progressReport;
        private readonly TempFileHandler tempFileHandler;
        /// <summary>
        /// The path fields are set in StartAsync and read again by StopAsync.
        /// </summary>
        private string sourceDatabasePath;
        private string sourceDatabaseCopyPath;
        private string coreDatabasePath;
        /// <summary>
        /// Comes from the "DatabasePassword" setting and is null when that setting is absent.
        /// </summary>
        private string sourceDatabasePasswordFromSettings;
        private string targetCoreDatabasePath;

        public MigrateConfigurationStartupService(
            GlobalAppSettings appSettings,
            ISqliteConnectionStringFactory sqliteConnectionStringFactory,
            IContainer container,
            ProgressReport progressReport,
            TempFileHandler tempFileHandler)
        {
            this.appSettings = appSettings;
            this.sqliteConnectionStringFactory = sqliteConnectionStringFactory;
            this.container = container;
            this.progressReport = progressReport;
            this.tempFileHandler = tempFileHandler;
        }

        public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
        {
            var appSettingsSnapshot = this.appSettings.GetSnapshot();
            // When the setting is missing, the null-conditional ToString yields null, and a
            // default file name from the resource strings is used instead.
            var sourceDatabaseFileName = appSettingsSnapshot.GetCurrentEnvironmentValueOrDefaultFromAppConfig(ResourceStrings.GetString(32866))?.ToString()
                ?? ResourceStrings.GetString(33310);

            this.sourceDatabasePath = Path.Combine(appSettingsSnapshot.DataDirectory, sourceDatabaseFileName);
            // The copy goes into the database directory under the name that
            // GetSourceDatabaseFileName derives from the source file name.
            this.sourceDatabaseCopyPath = Path.Combine(appSettingsSnapshot.DatabaseDirectory, this.GetSourceDatabaseFileName(sourceDatabaseFileName));
            this.coreDatabasePath = Path.Combine(appSettingsSnapshot.DataDirectory, ResourceStrings.GetString(33324));
            // The target core path is built the same way from the core file name, so it sits
            // beside the source copy.
            this.targetCoreDatabasePath = Path.Combine(appSettingsSnapshot.DatabaseDirectory, this.GetSourceDatabaseFileName(ResourceStrings.GetString(33324)));

            this.sourceDatabasePasswordFromSettings = appSettingsSnapshot.GetCurrentEnvironmentValueOrDefaultFromAppConfig("DatabasePassword")?.ToString();

            // A missing source file returns Error before anything is registered, copied or
            // deleted.
            if (!File.Exists(this.sourceDatabasePath))
            {
                MigratorConsoleWriter.Write(new ConsoleEntry.Error("Target ManicTime database does not exist on " + this.sourceDatabasePath + ResourceStrings.GetString(33332)));
                return StartupServiceStartResult.Error;
            }

            var sourceData = new MigrateConfiguration(
                this.sourceDatabasePath, 
                this.sourceDatabasePasswordFromSettings);

            MigratorConsoleWriter.Write(new ConsoleEntry.Info(ResourceStrings.GetString(33355)));

            // Update adds the instance to the container that is already built, so later resolves
            // of MigrateConfiguration get this object.
            var builder = new ContainerBuilder();
            builder.RegisterInstance(sourceData);
            builder.Update(this.container);

            // The source is checked against its password before the copy starts.
            this.VerifySourceDatabase(sourceData, cancellationToken);

            using (OperationScope.Start(ResourceStrings.GetString(33405), null))
            {
                // The progress handler is sized by the source file's length in bytes.
                var reportProgress = this.progressReport.CreateProgressHandler(new FileInfo(this.sourceDatabasePath).Length, 2);

                // Creates the database directory if needed, because the copy below writes into it.
                if (!Directory.Exists(appSettingsSnapshot.DatabaseDirectory))
                {
                    Directory.CreateDirectory(appSettingsSnapshot.DatabaseDirectory);
                }

                // The overwrite flag is true, so a copy left from an earlier run is replaced.
                await FileCopier.CopyAsync(this.sourceDatabasePath, this.sourceDatabaseCopyPath, true, reportProgress, cancellationToken).ConfigureAwait(false);
            }

            // Cancellation is checked after the copy, before the old core file is deleted or any
            // setting is changed.
            cancellationToken.ThrowIfCancellationRequested();

            // Removes an existing target core file so that nothing from an earlier run stays at
            // the path the new connection string points to.
            if (File.Exists(this.targetCoreDatabasePath))
            {
                File.Delete(this.targetCoreDatabasePath);
            }

            var connectionString = this.sqliteConnectionStringFactory.CreateConnectionString(this.targetCoreDatabasePath, "", true);

            // Creating the updater ignores cancellation, but saving honours the token, so a cancel
            // here leaves the settings unsaved.
            using (var updater = await this.appSettings.CreateUpdaterAsync(CancellationToken.None).ConfigureAwait(false))
            {
                updater.SetValue(ResourceStrings.GetString(34190), ResourceStrings.GetString(34200));
                updater.SetValue(ResourceStrings.GetString(34193), connectionString);

                await updater.SaveAsync(cancellationToken).ConfigureAwait(false);
            }

            return StartupServiceStartResult.Success;
        }

        private void VerifySourceDatabase(MigrateConfiguration configuration, CancellationToken cancellationToken)
        {
            new SourceDatabaseReader(configuration.SourceDatabasePath, configuration.DatabasePassword).AssertPassword(cancellationToken);
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            // When the migration fails, the only step taken is disposing the progress report.
            if (MigrationResult.IsSuccessful)
            {
                var appSettingsSnapshot = this.appSettings.GetSnapshot();
                MigratorConsoleWriter.Write(new ConsoleEntry.Info(ResourceStrings.GetString(33444)));
                // The overwrite flag is true, so the data-directory core database is replaced by
                // the migrated one.
                File.Copy(this.targetCoreDatabasePath, this.coreDatabasePath, true);

                // The source file is deleted only when no source file name was configured, meaning
                // the default name from StartAsync was used.
                if (string.IsNullOrEmpty((string)appSettingsSnapshot.GetCurrentEnvironmentValueOrDefaultFromAppConfig(ResourceStrings.GetString(32866))))
                {
                    MigratorConsoleWriter.Write(new ConsoleEntry.Info(ResourceStrings.GetString(33503)));
                    File.Delete(this.sourceDatabasePath);
                }

                MigratorConsoleWriter.Write(new ConsoleEntry.Info(ResourceStrings.GetString(33522)));
            }

            // The progress report is disposed whether or not the migration succeeded.
            this.progressReport.Dispose();
            return Task.FromResult(true);
        }

        private string GetSourceDatabaseFileName(string file)
        {
            // Appends a suffix from the resource strings to the temp-file name that the handler
            // derives from the given name.
            return string.Concat(this.tempFileHandler.GetTempFileFromEmbeddedResource(file), ResourceStrings.GetString(33287));
        }
    }
}
