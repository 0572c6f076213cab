/*
 * Turns the source database's statistics groups into StatisticsGroupDto objects, each carrying its
 * converted statistics. Timelines, statistics and top statistics are read once up front. Each
 * group then filters the in-memory statistics array by its own id. A statistic matched by a
 * top-statistics row on timeline id and key becomes a top statistic; every other statistic becomes
 * a group statistic.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics
{
    public static class StatisticsGroupConverter
    {
        private const string GroupStatisticsType = "Group";
        private const string TopStatisticsType = "Top";

        public static StatisticsGroupDto[] CreateStatisticsGroups(SourceDatabaseReader reader, CancellationToken cancellationToken)
        {
            // ToDictionary throws on a duplicate TimelineId. A statistic whose timeline is missing
            // here gets a null schema name.
            Dictionary<int, string> schemaNames = reader.GetTimelines(cancellationToken).ToDictionary(t => t.TimelineId, t => t.TypeName);
            SourceDbStatistics[] statistics = reader.GetStatistics(cancellationToken).ToArray();
            SourceDbTopStatistics[] topStatistics = reader.GetTopStatistics(cancellationToken).ToArray();

            // Groups are sorted by Id before Select, so the index passed as the third argument
            // follows Id order. For example, ids 7, 3 and 9 receive 1, 0 and 2.
            return reader.GetStatisticsGroups(cancellationToken)
                .OrderBy(group => group.Id)
                .Select((group, index) => new StatisticsGroupDto(
                    group.DisplayName ?? group.Key,
                    0,
                    index,
                    null,
                    null,
                    statistics
                        .Where(s => s.StatisticsGroupId == group.Id)
                        .Select(s => CreateStatistics(s, topStatistics, schemaNames))
                        .ToArray()))
                .ToArray();
        }

        private static StatisticsDto CreateStatistics(SourceDbStatistics statistics, SourceDbTopStatistics[] topStatistics, Dictionary<int, string> schemaNames)
        {
            string name = statistics.Description ?? statistics.Key;
            string schemaName;
            schemaNames.TryGetValue(statistics.TimelineId, out schemaName);

            // If several top rows share the timeline and key, only the first in reader order is
            // used.
            SourceDbTopStatistics top = topStatistics.FirstOrDefault(t => t.TimelineId == statistics.TimelineId && t.Key == statistics.Key);
            if (top != null)
            {
                return StatisticsDto.CreateTopStatisticsDto(name, 0, schemaName, TopStatisticsType, top.MaximumQueryResults, top.QueryType, null);
            }

            // Group statistics start with no group keys and an empty string array; only the key,
            // name and schema come from the source.
            return StatisticsDto.CreateGroupStatisticsDto(statistics.Key, name, 0, schemaName, GroupStatisticsType, new StatisticsGroupKeyDto[0], new string[0], null, true);
        }
    }
}
