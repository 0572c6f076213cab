/*
 * Copies three kinds of migrated data from the source reader into target stores: statistics
 * groups, timesheets, and the last active tag state. Each method opens a logging scope, logs a
 * resource message, reads from the shared sourceReader field with the cancellation token, then
 * awaits each save before the next one starts. All writes go to database fields of the partial
 * class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage.Timesheets;
using ManicTime.Client.Win.Migrator.Commands;
using ManicTime.Client.Win.Migrator.CommandLineParsing;

internal partial class MigrationStartupService : IStartupService
{
    /// <summary>
    /// The whole array of groups is built from the source before any save begins; an empty array
    /// results in no saves.
    /// </summary>
    private async Task MigrateStatisticsAsync(CancellationToken cancellationToken)
    {
        using (Logger.BeginScope(ResourceStrings.GetString(34636), null))
        {
            Logger.Info(ResourceStrings.GetString(34653));
            StatisticsGroupDto[] groups = StatisticsGroupConverter.CreateStatisticsGroups(sourceReader, cancellationToken);
            foreach (StatisticsGroupDto group in groups)
            {
                // ConfigureAwait(false) lets the loop continue without returning to the caller's
                // synchronization context.
                await statisticsDatabase.SaveAsync(group, cancellationToken).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// The info argument is only passed on to MigrationHelpers.ExportTimesheets, which chooses the
    /// timesheets; they are then saved one by one in array order.
    /// </summary>
    private async Task MigrateTimesheetsAsync(MigrationInfo info, CancellationToken cancellationToken)
    {
        using (Logger.BeginScope(ResourceStrings.GetString(34661), null))
        {
            Logger.Info(ResourceStrings.GetString(34683));
            Timesheet[] timesheets = MigrationHelpers.ExportTimesheets(sourceReader, info, cancellationToken);
            foreach (Timesheet timesheet in timesheets)
            {
                await timesheetDatabase.SaveTimesheetAsync(timesheet, cancellationToken).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Four separate pieces of tag state are read and written in a fixed order: controller,
    /// stopwatch, timer durations, pomodoro.
    /// </summary>
    private async Task MigrateActiveTagsAsync(CancellationToken cancellationToken)
    {
        using (Logger.BeginScope(ResourceStrings.GetString(34435), null))
        {
            Logger.Info(ResourceStrings.GetString(34448));

            LastActiveTagController controller = sourceReader.GetLastActiveTagController(cancellationToken);
            // The reader can return null, and then no update call is made for that piece; the
            // other three are still processed.
            if (controller != null)
            {
                await lastActiveTagDatabase.UpdateLastActiveTagControllerAsync(controller, cancellationToken).ConfigureAwait(false);
            }

            LastStopwatchTag stopwatchTag = sourceReader.GetLastStopwatchTag(cancellationToken);
            if (stopwatchTag != null)
            {
                await lastActiveTagDatabase.UpdateLastStopwatchTagAsync(stopwatchTag, cancellationToken).ConfigureAwait(false);
            }

            LastTimerDurations timerDurations = sourceReader.GetLastTimerDurations(cancellationToken);
            if (timerDurations != null)
            {
                await lastActiveTagDatabase.UpdateLastTimerDurationsAsync(timerDurations, cancellationToken).ConfigureAwait(false);
            }

            // The same null check applies to the pomodoro tag.
            LastPomodoroTag pomodoroTag = sourceReader.GetLastPomodoroTag(cancellationToken);
            if (pomodoroTag != null)
            {
                await lastActiveTagDatabase.UpdateLastPomodoroTagAsync(pomodoroTag, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
