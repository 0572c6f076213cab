/*
 * Reads the data to migrate from local server and plugin database files and turns each row into a
 * source object. Every method opens its own connection through SqlHelper, runs one SELECT and
 * yields one object per row. Because these are iterator methods, nothing runs until the caller
 * enumerates, and the connection is disposed when enumeration ends or the enumerator is disposed.
 * Document rows hold JSON that is deserialized and then completed with a path taken from a
 * separate column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        public IEnumerable<SourceServer> GetServerTimelineSources(CancellationToken cancellationToken)
        {
            using (var connection = SqlHelper.CreateConnectionForDatabaseFile(Constants.ServerDatabase, cancellationToken))
            {
                foreach (var row in SqlHelper.ExecuteReader(
                    connection,
                    "SELECT Id, Name, DbFolderPath, CreatedAtUtc FROM TimelineSourceEntry",
                    cancellationToken).Rows)
                {
                    // The explicit tuple conversion casts each column to string, so a non-string
                    // value in any column, such as DBNull, throws InvalidCastException.
                    // CreatedAtUtc is kept as text here, not parsed to a DateTime.
                    var (id, name, dbFolderPath, createdAtUtc) = ((string, string, string, string))(row[0], row[1], row[2], row[3]);
                    yield return new SourceServer
                    {
                        Identifier = id,
                        Name = name,
                        DbFolderPath = dbFolderPath,
                        CreatedAtUtc = createdAtUtc
                    };
                }
            }
        }

        public IEnumerable<SourceServerDocument> GetServerDocumentSources(CancellationToken cancellationToken)
        {
            using (var connection = SqlHelper.CreateConnectionForDatabaseFile(Constants.ServerDatabase, cancellationToken))
            {
                // Runs once the connection is open and before the query, so a cancelled token
                // stops the query from being issued.
                cancellationToken.ThrowIfCancellationRequested();
                foreach (var row in SqlHelper.ExecuteReader(
                    connection,
                    "SELECT DocumentJson, CurrentTimelinePath FROM Document",
                    cancellationToken).Rows)
                {
                    var (documentJson, timelinePath) = ((string, string))(row[0], row[1]);
                    var document = JsonConvert.DeserializeObject<SourceServerDocument>(documentJson);
                    // The path comes from the row, not the JSON, so it overwrites whatever path
                    // the JSON may have held.
                    document.CurrentTimelinePath = timelinePath;
                    yield return document;
                }
            }
        }

        public IEnumerable<SourceTimelineShare> GetServerTimelineShares(CancellationToken cancellationToken)
        {
            using (var connection = SqlHelper.CreateConnectionForDatabaseFile(Constants.ServerDatabase, cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();
                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (
                    var row in SqlHelper.ExecuteReader(
                        connection,
                        "SELECT UserName, TimelinePath, Access, CreatedAtUtc, DocumentLastWriteTimeUtc FROM TimelineShare",
                        cancellationToken).Rows)
                {
                    // Convert.ToString turns a DBNull column into an empty string, but
                    // Convert.ToDateTime throws on DBNull. The null format provider means date
                    // text is parsed with the current culture.
                    yield return new SourceTimelineShare
                    {
                        Username = Convert.ToString(row[0]),
                        TimelinePath = Convert.ToString(row[1]),
                        Access = Convert.ToString(row[2]),
                        CreateAt = Convert.ToDateTime(row[3], null),
                        DocumentLastWriteTimeUtc = Convert.ToDateTime(row[4], null)
                    };
                }
            }
        }

        /* FRESHBOOKS */
        public IEnumerable<SourceFreshBooksDailyTimeEntryPerProjectDocument> GetFreshBooksDailyTimeEntryPerProjectDocumentsFromPluginDatabase(CancellationToken cancellationToken)
        {
            // Path.Combine with a single argument returns that path unchanged.
            using (var connection = SqlHelper.CreateConnectionForDatabaseFile(Path.Combine(Constants.PluginDatabaseFreshBooks), cancellationToken))
            {
                // The TypeName filter limits the rows to DailyTimeEntryPerProject documents, so
                // every JSON value here matches the target type.
                foreach (var row in SqlHelper.ExecuteReader(
                    connection,
                    "SELECT DocumentJson, DocumentPath FROM Document WHERE TypeName = 'FreshBooks.Dto.DailyTimeEntryPerProject'",
                    cancellationToken).Rows)
                {
                    var (documentJson, documentPath) = ((string, string))(row[0], row[1]);
                    var document = JsonConvert.DeserializeObject<SourceFreshBooksDailyTimeEntryPerProjectDocument>(documentJson);
                    document.DocumentPath = documentPath;
                    yield return document;
                }
            }
        }
    }
}
