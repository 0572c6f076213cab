/*
 * Reads settings and auxiliary tables from a SQL Server Compact source database for migration.
 * Each method opens its own connection through OpenConnection and disposes it when done.
 * Single-value settings are fetched by name from AppSettings as a JSON string and deserialized
 * with Json.NET. Table readers are lazy iterators that stream one object per row. Because they use
 * yield return, no connection opens until a caller starts enumerating, and it stays open until
 * enumeration ends or the enumerator is disposed.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.QuickBooksExport;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using Newtonsoft.Json;
using Oblatix.ManicTime.Shared.Database;
using Shared.Storage;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// Returns the deserialized last Pomodoro tag setting, or null when the query yields null,
        /// so callers must handle a missing setting.
        /// </summary>
        public SourceLastPomodoroTag GetLastPomodoroTag(CancellationToken cancellationToken)
        {
            using (LogConext.NewContext("Getting source last 'Pomodoro tag'"))
            using (var connection = OpenConnection(cancellationToken))
            {
                // Checked again after the connection is open, since opening can take time. A
                // cancellation here throws OperationCanceledException before any query runs.
                cancellationToken.ThrowIfCancellationRequested();

                var command = "select StringValue from AppSettings where Name = 'Pomodoro.LastPomodoroTag'";

                var json = connection.ExecuteScalar<string>(command);

                // A null scalar returns null instead of being passed to DeserializeObject. A
                // non-null string that is not valid JSON for the target type makes Json.NET throw.
                return json == null ? null : JsonConvert.DeserializeObject<SourceLastPomodoroTag>(json);
            }
        }

        /// <summary>
        /// Same pattern as GetLastPomodoroTag, reading the stored search widget setting and
        /// returning null when the scalar is null.
        /// </summary>
        public SourceRecentSearches GetRecentSearches(CancellationToken cancellationToken)
        {
            using (LogConext.NewContext("Getting source recent searches JSON"))
            using (var connection = OpenConnection(cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();

                var command = "select StringValue from AppSettings where Name = 'Widget.Search.Settings.ControlSettingsIds'";

                var json = connection.ExecuteScalar<string>(command);

                return json == null ? null : JsonConvert.DeserializeObject<SourceRecentSearches>(json);
            }
        }

        /// <summary>
        /// Same pattern again for the QuickBooks export setting; a null scalar gives a null result.
        /// </summary>
        public SourceQuickBooksExportSettings GetQuickBooksExportSettings(CancellationToken cancellationToken)
        {
            using (LogConext.NewContext("Getting source QuickBooks export settings"))
            using (var connection = OpenConnection(cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();

                var command = "select StringValue from AppSettings where Name = 'QuickBooks.Export.Settings'";

                var json = connection.ExecuteScalar<string>(command);

                return json == null ? null : JsonConvert.DeserializeObject<SourceQuickBooksExportSettings>(json);
            }
        }

        /// <summary>
        /// Streams TagSourceInstance rows as documents holding raw column values. The constructor
        /// receives them by position, so the select list and the argument order must stay aligned.
        /// </summary>
        public IEnumerable<SourceTagSourceInstanceDocument> GetTagSourceInstanceDocuments(CancellationToken cancellationToken)
        {
            using (var connection = OpenConnection(cancellationToken))
            {
                var command = "select Name, Path, Data, UpdatedAt, DeletedAt from TagSourceInstance";

                foreach (var row in connection.ExecuteReaderAsEnumerable(command))
                {
                    // Checked once per row, so a long enumeration can stop between rows. When the
                    // exception leaves the loop, the using block still disposes the connection.
                    cancellationToken.ThrowIfCancellationRequested();

                    yield return new SourceTagSourceInstanceDocument(row[0], row[1], row[2], row[3], row[4]);
                }
            }
        }

        public IEnumerable<SourceTagSourceInstanceCacheDocument> GetTagSourceInstanceCacheDocuments(CancellationToken cancellationToken)
        {
            using (var connection = OpenConnection(cancellationToken))
            {
                // Key is bracketed because it is a reserved word in SQL.
                var command = "select Id, Name, [Key], Data, CreatedAt from TagSourceInstanceCache";

                foreach (var row in connection.ExecuteReaderAsEnumerable(command))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    yield return new SourceTagSourceInstanceCacheDocument(row[0], row[1], row[2], row[3], row[4]);
                }
            }
        }

        /// <summary>
        /// Runs the same query as GetServerDocuments, but converts each column through
        /// ValueConverter into typed values. BaseUri goes through ToUrl and both timestamps through
        /// ToNullableDateTime, so a conversion failure surfaces during enumeration, not when the
        /// method is called.
        /// </summary>
        public IEnumerable<SourceServer> GetServers(CancellationToken cancellationToken)
        {
            using (var connection = OpenConnection(cancellationToken))
            {
                var command = "select Identifier, Name, BaseUri, ApiKey, CreatedAt, LastModifiedAt from [Server]";

                foreach (var row in connection.ExecuteReaderAsEnumerable(command))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    yield return new SourceServer(
                        ValueConverter.ToNullableString(row[0]),
                        ValueConverter.ToNullableString(row[1]),
                        ValueConverter.ToUrl(row[2]),
                        ValueConverter.ToNullableString(row[3]),
                        ValueConverter.ToNullableDateTime(row[4]),
                        ValueConverter.ToNullableDateTime(row[5])
                    );
                }
            }
        }

        public IEnumerable<SourceServerDocument> GetServerDocuments(CancellationToken cancellationToken)
        {
            using (var connection = OpenConnection(cancellationToken))
            {
                var command = "select Identifier, Name, BaseUri, ApiKey, CreatedAt, LastModifiedAt from [Server]";

                foreach (var row in connection.ExecuteReaderAsEnumerable(command))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Raw column values are passed unconverted, in select order, leaving
                    // interpretation to the document type.
                    yield return new SourceServerDocument(row[0], row[1], row[2], row[3], row[4], row[5]);
                }
            }
        }

        /// <summary>
        /// Reads TimelineShare rows into typed objects. Data and DownloadId are converted as
        /// nullable strings, like the identifier and name, and the two timestamps as nullable
        /// dates.
        /// </summary>
        public IEnumerable<SourceTimelineShare> GetTimelineShares(CancellationToken cancellationToken)
        {
            using (var connection = OpenConnection(cancellationToken))
            {
                var command = "select Identifier, Name, Data, DownloadId, CreatedAt, LastModifiedAt from TimelineShare";

                foreach (var row in connection.ExecuteReaderAsEnumerable(command))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    yield return new SourceTimelineShare(
                        ValueConverter.ToNullableString(row[0]),
                        ValueConverter.ToNullableString(row[1]),
                        ValueConverter.ToNullableString(row[2]),
                        ValueConverter.ToNullableString(row[3]),
                        ValueConverter.ToNullableDateTime(row[4]),
                        ValueConverter.ToNullableDateTime(row[5])
                    );
                }
            }
        }

        /// <summary>
        /// Nine columns map by position onto the document constructor. Three data columns are each
        /// followed by their UpdatedAt timestamp, and the final ExportedTimelineItemData has none.
        /// Reordering the select list silently shifts every argument after the change.
        /// </summary>
        public IEnumerable<SourceFreshBooksDailyTimeEntryPerProjectDocument> GetFreshBooksDailyTimeEntryPerProjectDocuments(CancellationToken cancellationToken)
        {
            using (var connection = OpenConnection(cancellationToken))
            {
                var command = "select Date, AccountId, TimeEntriesPerProjectSinceStartOfDayData, TimeEntriesPerProjectSinceStartOfDayDataUpdatedAt, PostedTimeEntriesPerProjectData, PostedTimeEntriesPerProjectDataUpdatedAt, PostedInfoPerTimelineItemData, PostedInfoPerTimelineItemDataUpdatedAt, ExportedTimelineItemData from FreshBooksDailyTimeEntryPerProject";

                foreach (var row in connection.ExecuteReaderAsEnumerable(command))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    yield return new SourceFreshBooksDailyTimeEntryPerProjectDocument(
                            row[0],
                            row[1],
                            row[2],
                            row[3],
                            row[4],
                            row[5],
                            row[6],
                            row[7],
                            row[8]
                        );
                }
            }
        }

        /// <summary>
        /// Reads the stored value of one named sequence from the Sequences table. The name is bound
        /// as a parameter rather than concatenated into the SQL text, so its characters are matched
        /// literally.
        /// </summary>
        public int? GetSequenceValue(string sequenceName, CancellationToken cancellationToken)
        {
            using (LogConext.NewContext($"Getting next value of '{sequenceName}' sequence"))
            using (var connection = OpenConnection(cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();

                var command = "select SeqValue from Sequences where SeqName = @SeqName";

                // The int? result type lets a null scalar come back as null rather than being
                // forced to zero.
                return connection.ExecuteScalar<int?>(command, new KeyValuePair<string, object>("SeqName", sequenceName));
            }
        }

        /// <summary>
        /// Opens a new connection on each call and hands ownership to the caller, who must dispose
        /// it; every method here does so with a using block. Cancellation is checked before the
        /// connection is created.
        /// </summary>
        SqlCeConnection OpenConnection(CancellationToken cancellationToken)
        {
            // This log context is disposed on return, so it covers only creating and opening the
            // connection, not the queries that follow.
            using (LogConext.NewContext("Open connection"))
            {
                cancellationToken.ThrowIfCancellationRequested();

                var connection = new SqlCeConnection(connectionString);
                connection.Open();

                return connection;
            }
        }
    }
}
