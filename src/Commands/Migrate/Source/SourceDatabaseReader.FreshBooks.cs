/*
 * Streams per-project daily time entry documents from the source SQL Server CE database, one
 * document per result row. Each row's first column holds a JSON document, and the row's date and
 * project id columns then overwrite the matching properties on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;
using Newtonsoft.Json;
using Shared.Storage.Sqlite;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts. The logging scope and the
        /// connection stay open until the caller finishes enumerating or disposes the enumerator.
        /// </summary>
        public IEnumerable<SourceFreshBooksDailyTimeEntryPerProjectDocument> GetFreshBooksDailyTimeEntriesPerProject(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (Logger.BeginScope(ResourceStrings.GetString(39591), null))
            using (SqlCeConnection connection = ConnectionFactory.Open(this, cancellationToken))
            {
                string sql = ResourceStrings.GetString(39734);
                using (IEnumerator<object[]> rows = CommandBuilder.Create(connection, sql, Array.Empty<KeyValuePair<string, object>>()).GetEnumerator())
                {
                    while (rows.MoveNext())
                    {
                        object[] row = rows.Current;
                        SourceFreshBooksDailyTimeEntryPerProjectDocument document =
                            JsonConvert.DeserializeObject<SourceFreshBooksDailyTimeEntryPerProjectDocument>(
                                NullableConverter.AsString(row[0], null));
                        // These are set after deserialization, so the query's columns take
                        // precedence over any date or project id values in the JSON.
                        document.Date = NullableConverter.AsString(row[1], null);
                        document.ProjectId = NullableConverter.AsString(row[2], null);
                        yield return document;
                    }
                }
            }
        }
    }
}
