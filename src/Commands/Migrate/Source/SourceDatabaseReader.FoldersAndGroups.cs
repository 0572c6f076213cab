using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        private IEnumerable<SourceFolder> GetFolders(CancellationToken cancellationToken, string[] folderNames)
        {
            // The measurement spans the yields, so the time recorded includes the caller's work
            // between rows.
            using (PerformanceLog.Measure(nameof(GetFolders), null))
            using (var connection = OpenDatabase(cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();
                var parameters = folderNames.Select((name, index) => new KeyValuePair<string, object>("@name" + index, name)).ToArray();
                var sql = $"SELECT id, name, create_time, modification_time FROM folder WHERE name in ({string.Join(", ", parameters.Select(p => p.Key))})";

                foreach (var row in connection.ExecuteFetchReader(sql, parameters))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return new SourceFolder(row[0].ConvertToInt(), row[1].ConvertToString(), row[2].ConvertToInt(), row[3].ConvertToString());
                }
            }
        }

        /// <summary>
        /// The ids are ints joined straight into the SQL text.
        /// </summary>
        private IEnumerable<SourceGroup> GetGroups(CancellationToken cancellationToken, int[] groupIds)
        {
            using (PerformanceLog.Measure(nameof(GetGroups), null))
            using (var connection = OpenDatabase(cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Only rows with special_type = 0 match, so an id or name for any other row is
                // simply absent from the result rather than reported.
                var sql = $@"SELECT id, title, create_time, modification_time, color_r, color_g, color_b, name, inactivated,
                auto_rename_template_title, auto_rename_to_title_after_merging_activities, guid, deleted, activity_count 
                FROM activity WHERE id in({string.Join(", ", groupIds)}) AND special_type = 0";

                foreach (var row in connection.ExecuteFetchReader(sql))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return new SourceGroup(row[0].ConvertToInt(), row[1].ConvertToString(), row[2].ConvertToInt(),
                        row[3].ConvertToNullableInt(), row[4].ConvertToNullableInt(), row[5].ConvertToLong(),
                        row[6].ConvertToString(), row[7].ConvertToString(), row[8].ConvertToDateTime(), row[9].ConvertToDateTime());
                }
            }
        }

        private IEnumerable<SourceGroup> GetGroups(CancellationToken cancellationToken, string[] groupNames)
        {
            using (PerformanceLog.Measure(nameof(GetGroups), null))
            using (var connection = OpenDatabase(cancellationToken))
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Parameterised the same way as GetFolders: one @nameN per entry, and an empty
                // array gives "in ()".
                var parameters = groupNames.Select((name, index) => new KeyValuePair<string, object>("@name" + index, name)).ToArray();
                var sql = $@"SELECT id, title, create_time, modification_time, color_r, color_g, color_b, name, inactivated,
                auto_rename_template_title, auto_rename_to_title_after_merging_activities, guid, deleted, activity_count 
                FROM activity WHERE name in ({string.Join(", ", parameters.Select(p => p.Key))}) AND special_type = 0";

                // Parameters are passed along with the SQL, unlike the id overload, which sends
                // none.
                foreach (var row in connection.ExecuteFetchReader(sql, parameters))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return new SourceGroup(row[0].ConvertToInt(), row[1].ConvertToString(), row[2].ConvertToInt(),
                    row[3].ConvertToNullableInt(), row[4].ConvertToNullableInt(), row[5].ConvertToLong(),
                    row[6].ConvertToString(), row[7].ConvertToString(), row[8].ConvertToDateTime(), row[9].ConvertToDateTime());
                }
            }
        }
    }
}
