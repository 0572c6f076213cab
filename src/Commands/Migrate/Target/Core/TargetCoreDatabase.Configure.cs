/*
 * Registers how three document types (TextValues, ViewTimeline and ChangeLogDto) are identified
 * and updated in the target document database. It also stores the source connection string as a
 * target setting. The constructor's Configure calls supply the identifier, key-encoding and update
 * delegates, so they must run before documents of these types are written. Each delegate is read
 * from a static DelegateCache field filled with ??= on first use. Every later construction
 * therefore reuses the same delegate objects instead of creating new ones.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Databases.Sql.Timelines.Dto;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core
{
    public partial class TargetCoreDatabase
    {
        /// <summary>
        /// Name of the Settings row that SaveSourceDatabaseAsync writes the connection string
        /// under.
        /// </summary>
        private const string SourceDatabaseSettingName = "SourceDatabaseConnectionString";

        public TargetCoreDatabase(SqlDocumentDatabase documentDatabase, ISqlTimelineDatabaseProvider timelineDatabaseProvider)
        {
            this.documentDatabase = documentDatabase;
            this.timelineDatabaseProvider = timelineDatabaseProvider;

            // TextValues is the only type also given a WithId selector. That call passes
            // DelegateCache.encodeKeyFunc without ??=, relying on the WithIdentifier argument just
            // before it having already filled that field.
            documentDatabase.Configure(DocumentConfiguration.Create<TextValues>()
                .WithIdentifier(DelegateCache.environmentKeySelector ??= DelegateCache.Default.GetEnvironmentKey, DelegateCache.encodeKeyFunc ??= DelegateCache.Default.EncodeKey)
                .WithId(DelegateCache.environmentIdSelector ??= DelegateCache.Default.GetEnvironmentId, DelegateCache.encodeKeyFunc)
                .WithUpdater(DelegateCache.applyEnvironmentMetadata ??= DelegateCache.Default.ApplyEnvironmentMetadata));
            documentDatabase.Configure(DocumentConfiguration.Create<ViewTimeline>()
                .WithIdentifier(DelegateCache.timelineKeySelector ??= DelegateCache.Default.GetTimelineKey, DelegateCache.encodeTimelineKeyFunc ??= DelegateCache.Default.EncodeTimelineKey)
                .WithUpdater(DelegateCache.applyTimelineMetadata ??= DelegateCache.Default.ApplyTimelineMetadata));
            documentDatabase.Configure(DocumentConfiguration.Create<ChangeLogDto>()
                .WithIdentifier(DelegateCache.changeLogKeySelector ??= DelegateCache.Default.GetChangeLogKey, DelegateCache.encodeChangeLogKeyFunc ??= DelegateCache.Default.EncodeChangeLogKey)
                .WithUpdater(DelegateCache.applyChangeLogMetadata ??= DelegateCache.Default.ApplyChangeLogMetadata));
        }

        // the connection string the source database was opened with, kept as a setting of the target store
        public Task SaveSourceDatabaseAsync(IDatabaseTransaction transaction, string connectionString, CancellationToken cancellationToken)
        {
            // Upsert: saving again replaces Value for the same Name instead of adding a row, which
            // needs Name to be unique in Settings. It runs inside the caller's transaction, so
            // nothing is stored until that transaction commits.
            return transaction.ExecuteNonQueryAsync(
                "INSERT INTO Settings (Name, Value) VALUES (@Name, @Value) ON CONFLICT(Name) DO UPDATE SET Value = excluded.Value",
                new[] { DbQueryParameter.Create("Name", SourceDatabaseSettingName), DbQueryParameter.Create("Value", connectionString) },
                cancellationToken);
        }

        /// <summary>
        /// Wrapper over TimelinePluginsHelper.MigrateTargetValues. LoadTimelinesAsync calls the
        /// same helper directly and skips a timeline when it returns false.
        /// </summary>
        private static bool TryGetTimelineSettings(SourceTimeline sourceTimeline, string timelineKey, MigrationInfo migrationInfo,
            out string key, out string sourceAddress, out string schemaName, out Dictionary<string, object> properties)
        {
            return TimelinePluginsHelper.MigrateTargetValues(sourceTimeline, timelineKey, migrationInfo, out key, out sourceAddress, out schemaName, out properties);
        }
    }
}
