/*
 * Writes migrated data into the target store through two paths: typed documents (change logs, the
 * environment record, view timelines) go through the document database, and raw content and change
 * rows go through the timeline database provider or plain SQL on the caller's transaction. Every
 * method takes an IDatabaseTransaction and passes it on, so the caller decides when the writes
 * commit together. Most methods open a logger scope named by a resource string. The nested
 * delegate cache holds the key, encoding and metadata routines for the three document types.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Databases.Sql.Timelines.Dto;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core
{
    public partial class TargetCoreDatabase
    {
        /// <summary>
        /// Serializes the ChangeLogDto, TextValues and ViewTimeline documents; the SQL-based
        /// methods do not use it.
        /// </summary>
        private readonly SqlDocumentDatabase documentDatabase;
        /// <summary>
        /// Maps a change log key to its content table in CreateContentRowAsync.
        /// </summary>
        private readonly ISqlTimelineDatabaseProvider timelineDatabaseProvider;

        /// <summary>
        /// Looks the change log up by its key and converts the match; SingleOrDefault throws if
        /// more than one document shares the key.
        /// </summary>
        public async Task<SqlChangeLog> GetChangeLogAsync(IDatabaseTransaction transaction, string changeLogKey, CancellationToken cancellationToken)
        {
            using (Logger.BeginScope(ResourceStrings.GetString(35737), null))
            {
                var rows = await this.documentDatabase
                    .GetAsync<ChangeLogDto>(transaction, DocumentQuery.All.WithKeys(new[] { changeLogKey }), cancellationToken)
                    .ConfigureAwait(false);
                return rows.SingleOrDefault().ToSqlChangeLog();
            }
        }

        public async Task<SqlChangeLog> UpdateChangeLogAsync(IDatabaseTransaction transaction, SqlChangeLog changeLog, CancellationToken cancellationToken)
        {
            using (Logger.BeginScope(ResourceStrings.GetString(35756), null))
            {
                // Returns the document as stored after the update, not the caller's object, so
                // values set during the write are included.
                var output = await this.documentDatabase.UpdateAsync(transaction, changeLog.ToDto(), cancellationToken).ConfigureAwait(false);
                return output.ToSqlChangeLog();
            }
        }

        public Task CreateEnvironmentDocumentAsync(IDatabaseTransaction transaction, string environmentId, CancellationToken cancellationToken)
        {
            using (Logger.BeginScope(ResourceStrings.GetString(35048), null))
            {
                return this.documentDatabase.CreateAsync(transaction, new TextValues { EnvironmentId = environmentId }, cancellationToken);
            }
        }

        /// <summary>
        /// Returns a completed task holding null, and writes nothing, when TryGetTimelineSettings
        /// rejects the source timeline.
        /// </summary>
        public Task<ViewTimeline> CreateViewTimelineAsync(IDatabaseTransaction transaction, SourceTimeline sourceTimeline, string timelineKey, MigrationInfo migrationInfo,
            CancellationToken cancellationToken)
        {
            if (!TryGetTimelineSettings(sourceTimeline, timelineKey, migrationInfo, out var key, out var sourceAddress, out var schemaName, out var properties))
            {
                return Task.FromResult<ViewTimeline>(null);
            }

            using (Logger.BeginScope(ResourceStrings.GetString(35058), null))
            {
                var timeline = new ViewTimeline
                {
                    Id = sourceTimeline.Id,
                    Key = key,
                    SchemaName = schemaName,
                    SourceAddress = sourceAddress,
                    DisplayName = sourceTimeline.DisplayName,
                    BaseSchemaName = string.IsNullOrEmpty(sourceTimeline.GenericTypeName) ? null : sourceTimeline.GenericTypeName,
                    DisplayOrder = sourceTimeline.DisplayOrder,
                    SourceType = sourceTimeline.SourceTypeName,
                    Properties = properties,
                    UpdateInterval = sourceTimeline.UpdateInterval
                };
                return this.documentDatabase.CreateAsync(transaction, timeline, cancellationToken);
            }
        }

        /// <summary>
        /// Stores one content block as a two-column row (id, bytes); the same contentId is later
        /// passed to CreateChangeRowAsync to link a sequence number to this block.
        /// </summary>
        public Task CreateContentRowAsync(IDatabaseTransaction transaction, string changeLogKey, int contentId, byte[] content, CancellationToken cancellationToken)
        {
            using (Logger.BeginScope(ResourceStrings.GetString(34847), null))
            {
                var table = this.timelineDatabaseProvider.GetContentTable(changeLogKey);
                return transaction.InsertAsync(table, new[] { new DbRow(new object[] { contentId, content }) }, cancellationToken);
            }
        }

        public Task CreateChangeRowAsync(IDatabaseTransaction transaction, string changeLogkey, int lastSequence, int contentId, CancellationToken cancellationToken)
        {
            using (Logger.BeginScope(ResourceStrings.GetString(34862), null))
            {
                // Only the table name is put into the SQL text; the two values go in as
                // parameters.
                var sql = $"INSERT INTO {changeLogkey.GetChangeTableName()} (LogSequenceId, LogBlockId) VALUES (@LastSequence, @ContentId)";
                var parameters = new DbQueryParameter[]
                {
                    DbQueryParameter.Create("LastSequence", lastSequence),
                    DbQueryParameter.Create("ContentId", contentId)
                };
                return transaction.ExecuteNonQueryAsync(sql, parameters, cancellationToken);
            }
        }

        /// <summary>
        /// Works as an upsert: it runs the update statement first and inserts a row only when the
        /// update matched no rows. Both statements get the same name and value.
        /// </summary>
        public async Task SetSequenceAsync(IDatabaseTransaction transaction, string name, int value, CancellationToken cancellationToken)
        {
            var updateParameters = new DbQueryParameter[]
            {
                DbQueryParameter.Create("ChangeLogKey", name),
                DbQueryParameter.Create("@SequenceId", value)
            };
            var affected = await transaction.ExecuteNonQueryAsync(ResourceStrings.GetString(35772), updateParameters, cancellationToken)
                .ConfigureAwait(false);
            // Zero affected rows means no sequence row exists yet for this name.
            if (affected == 0)
            {
                var insertParameters = new DbQueryParameter[]
                {
                    DbQueryParameter.Create("ChangeLogKey", name),
                    DbQueryParameter.Create("@SequenceId", value)
                };
                await transaction.ExecuteNonQueryAsync(ResourceStrings.GetString(35839), insertParameters, cancellationToken)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Pairs of routines for each document type: read its key, encode that key, and copy stored
        /// metadata back onto the object.
        /// </summary>
        [Serializable]
        internal sealed class DelegateCache
        {
            public static Func<TextValues, string> environmentKeySelector;
            public static Func<TextValues, string> environmentIdSelector;
            public static Func<string, string> encodeKeyFunc;
            public static Func<TextValues, DocumentMetadata, TextValues> applyEnvironmentMetadata;
            public static Func<ViewTimeline, string> timelineKeySelector;
            public static Func<string, string> encodeTimelineKeyFunc;
            public static Func<ViewTimeline, DocumentMetadata, ViewTimeline> applyTimelineMetadata;
            public static Func<ChangeLogDto, string> changeLogKeySelector;
            public static Func<string, string> encodeChangeLogKeyFunc;
            public static Func<ChangeLogDto, DocumentMetadata, ChangeLogDto> applyChangeLogMetadata;
            public static readonly DelegateCache Default;
            /// <summary>
            /// The static constructor builds the single shared Default instance.
            /// </summary>
            static DelegateCache() => Default = new DelegateCache();
            public DelegateCache()
            {
            }

            /// <summary>
            /// Ignores its argument and returns one fixed resource string, so every environment
            /// document gets the same key.
            /// </summary>
            internal string GetEnvironmentKey(TextValues environment) => ResourceStrings.GetString(35023);

            internal string GetEnvironmentId(TextValues environment) => environment.EnvironmentId;

            /// <summary>
            /// Trims, normalizes to Unicode form C, then percent-escapes; for example " Café "
            /// becomes "Café" and then "Caf%C3%A9". A null key throws.
            /// </summary>
            internal string EncodeKey(string key) => Uri.EscapeDataString(key.Trim().Normalize(NormalizationForm.FormC));

            internal TextValues ApplyEnvironmentMetadata(TextValues environment, DocumentMetadata metadata)
            {
                environment.EnvironmentId = metadata.Id;
                environment.CreatedOn = metadata.CreatedOn;
                return environment;
            }

            internal string GetTimelineKey(ViewTimeline timeline) => timeline.Key;

            /// <summary>
            /// Uses the same encoding steps as EncodeKey, so identical timeline keys map to
            /// identical stored keys.
            /// </summary>
            internal string EncodeTimelineKey(string key) => Uri.EscapeDataString(key.Trim().Normalize(NormalizationForm.FormC));

            internal ViewTimeline ApplyTimelineMetadata(ViewTimeline timeline, DocumentMetadata metadata)
            {
                // The stored id must be integer text in invariant form, for example "42" becomes
                // 42; any other text makes int.Parse throw a FormatException.
                timeline.Id = int.Parse(metadata.Id, CultureInfo.InvariantCulture);
                // Takes the key from the stored metadata instead of keeping the caller's value.
                timeline.Key = metadata.Key;
                timeline.UpdatedOn = metadata.UpdatedOn;
                timeline.CreatedOn = metadata.CreatedOn;
                return timeline;
            }

            internal string GetChangeLogKey(ChangeLogDto changeLog) => changeLog.Key;

            /// <summary>
            /// Unlike the other two encoders, this one accepts a null key and treats it as an empty
            /// string.
            /// </summary>
            internal string EncodeChangeLogKey(string key) =>
                Uri.EscapeDataString(key != null ? key.Trim().Normalize(NormalizationForm.FormC) : string.Empty);

            /// <summary>
            /// Copies only the id and creation time; all other change log fields keep the caller's
            /// values.
            /// </summary>
            internal ChangeLogDto ApplyChangeLogMetadata(ChangeLogDto changeLog, DocumentMetadata metadata)
            {
                changeLog.Id = metadata.Id;
                changeLog.CreatedOn = metadata.CreatedOn;
                return changeLog;
            }
        }
    }
}
