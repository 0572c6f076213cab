/*
 * Migrates data from a source database at startup by running a fixed sequence of steps, each
 * awaited before the next begins. A single MigrationInfo object is created per start and handed to
 * the settings, timeline, tag-source, timesheet and user-search steps, so earlier steps can supply
 * what later ones read. Initialization runs first and records the source database connection
 * string in the target database. Success is reported only after every step has finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.Logging;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Shared;
using Shared.Storage.Databases;
using Shared.Storage.Timelines;

internal partial class MigrationStartupService : IStartupService
{
    public async Task<StartupServiceStartResult> StartAsync(CancellationToken cancellationToken)
    {
        // Shared across the steps below, so their order matters.
        MigrationInfo migrationInfo = new MigrationInfo();

        await InitializeAsync(cancellationToken).ConfigureAwait(false);
        await MigrateSettingsAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await LoadTimelinesAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await MigrateTagSourcesAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await MigrateTimesheetsAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await MigrateUserSearchesAsync(migrationInfo, cancellationToken).ConfigureAwait(false);
        await MigrateStatisticsAsync(cancellationToken).ConfigureAwait(false);
        await MigrateActiveTagsAsync(cancellationToken).ConfigureAwait(false);
        await MigrateQuickBooksSettingsAsync(cancellationToken).ConfigureAwait(false);

        // If any earlier step throws, this line and the success flag are never reached, so
        // IsSuccessful stays as it was.
        progressReport.ReportCompleted();
        MigrationResult.IsSuccessful = true;

        return StartupServiceStartResult.Success;
    }

    /// <summary>
    /// Nothing is started here that needs stopping, so this just returns an already completed task.
    /// </summary>
    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(true);
    }

    private async Task InitializeAsync(CancellationToken cancellationToken)
    {
        using (Log.BeginScope(ResourceStrings.GetString(33984), null))
        {
            SourceDatabaseSettings databaseSettings = sourceReader.GetDatabaseSettings(cancellationToken);
            // With no source settings, both the data-folder update and the saved connection string
            // are skipped.
            if (databaseSettings == null)
            {
                Log.Debug("Source database connection string not specified.");
                return;
            }

            // The folder is copied only when it is non-empty and either explicitly not custom, or
            // the flag is unknown and the folder equals the parent directory of the timeline
            // folder.
            bool? isCustomDataFolder = databaseSettings.IsCustomDataFolder;
            if (!string.IsNullOrEmpty(databaseSettings.DataFolder)
                && (isCustomDataFolder == false
                    || !isCustomDataFolder.HasValue && databaseSettings.DataFolder.IsEqual(Path.GetDirectoryName(AppPaths.TimeLineFolder))))
            {
                using (IGlobalAppSettingsUpdater settingsUpdater = await globalAppSettings.BeginUpdateAsync(cancellationToken).ConfigureAwait(false))
                {
                    settingsUpdater.Set(ResourceStrings.GetString(33806), databaseSettings.DataFolder);
                    await settingsUpdater.SaveAsync(cancellationToken).ConfigureAwait(false);
                }
            }

            using (IDatabaseTransaction transaction = await sqlDatabase.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                await targetCoreDatabase.SaveSourceDatabaseAsync(transaction, databaseSettings.ConnectionString, cancellationToken).ConfigureAwait(false);
                transaction.Commit();
            }
        }
    }

    private static IEnumerable<SourceTimeline> OrderTimelines(IEnumerable<SourceTimeline> timelines)
    {
        // OrderBy is stable, so timelines with equal statuses keep their input order; the sort is
        // deferred until the result is enumerated.
        return timelines.OrderBy(timeline => timeline.MigrationStatus).ThenBy(timeline => timeline.ApplicationTimelineStatus);
    }
}
