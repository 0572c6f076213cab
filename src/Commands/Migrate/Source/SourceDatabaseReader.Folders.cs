/*
 * Reads folder rows from a SQL Server Compact source database as SourceFolder objects, selecting
 * them by timeline, by a list of folder ids, or by folder names with events. Each method builds
 * its query text, opens a connection through OpenConnection and turns the first four columns of
 * each row into a SourceFolder. All three are lazy iterators, so nothing runs until enumeration
 * starts, and the connection stays open until the caller finishes or disposes the enumerator.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading;
using Shared.Logging;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        public IEnumerable<SourceFolder> GetSourceFolders(CancellationToken cancellationToken, int timelineId)
        {
            using (LoggingSource.Scope(ResourceStrings.GetString(36935), null))
            {
                string sql = String.Format(ResourceStrings.GetString(36945), timelineId);

                // Checked before connecting, so a call cancelled in advance never opens the
                // database.
                cancellationToken.ThrowIfCancellationRequested();
                using (SqlCeConnection connection = OpenConnection(cancellationToken))
                foreach (object[] data in connection.ExecuteQuery(sql))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Columns 0 and 2 become ints and columns 1 and 3 strings; the other two
                    // methods map rows the same way.
                    yield return new SourceFolder(Convert.ToInt32(data[0]), Convert.ToString(data[1], null),
                        Convert.ToInt32(data[2]), Convert.ToString(data[3], null));
                }
            }
        }

        public IEnumerable<SourceFolder> GetSourceFolders(CancellationToken cancellationToken, int[] folderIds)
        {
            using (LoggingSource.Scope(ResourceStrings.GetString(36935), null))
            {
                // Ids go between a prefix and a suffix, separated by a resource string; for {3, 7}
                // the ids give "3", separator, "7". An empty array leaves nothing between prefix
                // and suffix.
                string sql = ResourceStrings.GetString(37799)
                    + String.Join(ResourceStrings.GetString(33990), folderIds)
                    + ResourceStrings.GetString(37880);

                cancellationToken.ThrowIfCancellationRequested();
                using (SqlCeConnection connection = OpenConnection(cancellationToken)) {
                    foreach (object[] data in connection.ExecuteQuery(sql)) {
                        cancellationToken.ThrowIfCancellationRequested();
                        yield return new SourceFolder(Convert.ToInt32(data[0]), Convert.ToString(data[1], null),
                            Convert.ToInt32(data[2]), Convert.ToString(data[3], null));
                    }
                }
            }
        }

        public IEnumerable<SourceFolder> GetSourceFoldersWithEvents(CancellationToken cancellationToken, string[] folderNames)
        {
            LoggingSource.Notice("Reading source folders with events: '{0}' from database", String.Join(",", folderNames));

            using (LoggingSource.Scope(ResourceStrings.GetString(36935), null))
            {
                // A null name becomes empty, each quote is doubled and the name is quoted, so
                // O'Hara is inserted as 'O''Hara'.
                string sql = EmbeddedResourceLoader.GetString("GetSourceFoldersWithEvents.txt")
                    .Replace("@FOLDERS",String.Join(",", folderNames.Select((x)=>String.Format("'{0}'", (x ?? String.Empty).Replace("'", "''")))));

                cancellationToken.ThrowIfCancellationRequested();
                using (SqlCeConnection connection = OpenConnection(cancellationToken))
                foreach (object[] data in connection.ExecuteQuery(sql)) {
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return new SourceFolder(Convert.ToInt32(data[0]), Convert.ToString(data[1], null),
                        Convert.ToInt32(data[2]), Convert.ToString(data[3], null));
                }
            }
        }
    }
}
