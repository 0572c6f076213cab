/*
 * Source statistics row as StatisticsGroupConverter reads it. StatisticsGroupId places it in a
 * group, and Description (or Key when that is null) names it. TimelineId together with Key matches
 * it to a top-statistics row.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbStatistics
    {
        public int Id { get; set; }
        public int StatisticsGroupId { get; set; }
        public string Key { get; set; }
        public int TimelineId { get; set; }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public string ComplexQuery { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public DateTime LastUsed { get; set; }
        public int UseCounter { get; set; }
        public long DisplayOrder { get; set; }
    }
}
