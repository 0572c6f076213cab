/*
 * Opens a source database for migration, alongside the target stores and a SQLite database, and
 * copies tag-related data from the source into a DynamicSettings value. The constructor keeps the
 * injected target databases, builds the SQLite database from the "DatabaseConnectionString"
 * setting, and opens a SourceDatabaseReader with the configured path and password. Each Apply
 * method reads one kind of data through that reader while a named TimeMeasure scope is open. It
 * then stores the data under a fixed key, handing the updated settings back through a ref
 * parameter.
 */
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.AppSettings;
using Oblatix.ManicTime.Shared.DeviceInformation;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.PinnedTags;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource;
using Shared.Storage.AppSettings;
using Shared.Storage.Databases.Sql;
using Shared.Storage.QuickBooksSettings;
using Shared.Storage.Sqlite;
using Shared.Storage.Timelines;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using Shared.Storage.Timesheets;

internal partial class MigrationStartupService : IStartupService
{
    /// <summary>
    /// Target stores and services, each assigned once in the constructor; being readonly, none of
    /// them can be swapped later.
    /// </summary>
    private readonly TargetCoreDatabase targetCoreDatabase;
    private readonly IDeviceInfoReader deviceInfoReader;
    private readonly ISqlDatabase sqlDatabase;
    private readonly ITimelineService timelineService;
    private readonly IChangeLogEntityKeyIndexDatabase changeLogEntityKeyIndexDatabase;
    private readonly GlobalAppSettings globalAppSettings;
    private readonly ProgressReport progressReport;
    private readonly StatisticsDatabase statisticsDatabase;
    private readonly TimesheetDatabase timesheetDatabase;
    private readonly LastActiveTagDatabase lastActiveTagDatabase;
    private readonly RecentSearchesDatabase recentSearchesDatabase;
    private readonly QuickBooksSettingsDatabase quickBooksSettingsDatabase;
    private readonly SettingsDatabase settingsDatabase;
    private readonly TagSourceInstanceDatabase tagSourceInstanceDatabase;
    private readonly TagCombinationListDatabase tagCombinationListDatabase;
    private readonly ImportSink importSink;
    /// <summary>
    /// The single reader both Apply methods use, so shortcuts and pinned tags come from the same
    /// source database.
    /// </summary>
    private readonly SourceDatabaseReader sourceReader;

    private const double SourceSizeThresholdPercent = 95d;

    public MigrationStartupService(MigrateConfiguration configuration,
                                   SqliteSqlDatabaseProvider rawDatabase,
                                   TargetCoreDatabase coreDatabase,
                                   IDeviceInfoReader deviceInfoReader,
                                   ITimelineService timelineService,
                                   IChangeLogEntityKeyIndexDatabase entityKeyIndexDatabase,
                                   GlobalAppSettings appSettings,
                                   ProgressReport progressReport,
                                   StatisticsDatabase statisticsDatabase,
                                   TimesheetDatabase timesheetDatabase,
                                   LastActiveTagDatabase lastActiveTagDatabase,
                                   RecentSearchesDatabase recentSearchDatabase,
                                   QuickBooksSettingsDatabase quickBooksSettingsDatabase,
                                   SettingsDatabase appSettingsDatabase,
                                   TagSourceInstanceDatabase tagSourceInstanceDatabase,
                                   TagCombinationListDatabase tagCombinationListDatabase,
                                   ImportSink importSink)
    {
        this.targetCoreDatabase = coreDatabase;
        this.timelineService = timelineService;
        this.lastActiveTagDatabase = lastActiveTagDatabase;
        this.deviceInfoReader = deviceInfoReader;
        this.recentSearchesDatabase = recentSearchDatabase;
        this.statisticsDatabase = statisticsDatabase;
        this.globalAppSettings = appSettings;
        this.timesheetDatabase = timesheetDatabase;
        this.progressReport = progressReport;
        this.quickBooksSettingsDatabase = quickBooksSettingsDatabase;
        this.settingsDatabase = appSettingsDatabase;
        this.tagSourceInstanceDatabase = tagSourceInstanceDatabase;
        this.tagCombinationListDatabase = tagCombinationListDatabase;
        this.importSink = importSink;
        this.changeLogEntityKeyIndexDatabase = entityKeyIndexDatabase;
        // The connection string is read from the settings snapshot at construction time, and the
        // resulting database is kept in a readonly field. A setting changed later does not reach
        // this instance.
        sqlDatabase = rawDatabase.Create(new SqliteDatabaseOptions(appSettings.Snapshot.Get<string>("DatabaseConnectionString"), null, null));
        // Source path and password both come from the migration configuration, not from the
        // application settings used on the line above.
        sourceReader = new SourceDatabaseReader(configuration.SourceDatabasePath, configuration.DatabasePassword);
    }

    /// <summary>
    /// Converts the source's tag shortcuts and stores them under "TagShortcuts". The caller's
    /// settings change only when at least one shortcut was read.
    /// </summary>
    private void ApplyTagShortcuts(ref DynamicSettings dynamicSettings, CancellationToken cancellationToken)
    {
        // The TimeMeasure scope is disposed at the end of the block, so it covers both the read
        // and the settings update.
        using (var disposable = TimeMeasure.Start("ReadTagShortcuts", null))
        {
            TagShortcut[] shortcuts = TagShortcutConverter.ConvertTagShortcuts(sourceReader, cancellationToken);

            // An empty array leaves the settings untouched, so no "TagShortcuts" key is added. The
            // result must be non-null, because Any throws on null.
            if (shortcuts.Any())
            {
                // Add's return value is written back through the ref parameter; that is how the
                // caller receives the new settings.
                dynamicSettings = dynamicSettings.Add("TagShortcuts", shortcuts);
            }
        }
    }

    /// <summary>
    /// Reads pinned tags from the source and stores them under "PinnedTags", timed as
    /// "ReadPinnedTags".
    /// </summary>
    private void ApplyPinnedTags(ref DynamicSettings dynamicSettings, CancellationToken cancellationToken)
    {
        using (var disposable = TimeMeasure.Start("ReadPinnedTags", null))
        {
            PinnedTag[] result = PinnedTagReader.Read(sourceReader, cancellationToken);

            // Only null is skipped here, unlike the shortcut check. An empty array is still added,
            // so "PinnedTags" is present with no entries.
            if (result != null)
            {
                dynamicSettings = dynamicSettings.Add("PinnedTags", result);
            }
        }
    }
}
