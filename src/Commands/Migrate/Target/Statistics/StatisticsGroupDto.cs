/*
 * Describes a named, ordered group of statistics stored as one document. A new group comes from
 * the short constructor with id zero and no timestamp, which makes StatisticsDatabase.SaveAsync
 * create it; storage then returns the id and times through SetMetadata. Update and SetMetadata
 * each return a new object rather than changing this one. Each keeps the part it does not replace,
 * so edits keep the metadata and metadata keeps the edits.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics
{
    public class StatisticsGroupDto
    {
        private readonly int statisticsGroupId;
        private readonly string name;
        private readonly int displayOrder;
        private readonly int statisticsGroupType;
        private readonly int? chartType;
        private readonly int? groupBy;
        /// <summary>
        /// Timestamp is the string the storage configuration uses as the created time, and
        /// updatedUtcTime is its updated time.
        /// </summary>
        private readonly string timestamp;
        private readonly DateTime updatedUtcTime;
        private readonly IReadOnlyList<StatisticsDto> statistics;

        public int StatisticsGroupId => statisticsGroupId;
        public string Name => name;
        public int DisplayOrder => displayOrder;
        public int StatisticsGroupType => statisticsGroupType;
        public int? ChartType => chartType;
        public int? GroupBy => groupBy;
        public string Timestamp => timestamp;
        public DateTime UpdatedUtcTime => updatedUtcTime;
        public IReadOnlyList<StatisticsDto> Statistics => statistics;

        /// <summary>
        /// Json.NET uses this full constructor when reading a stored group, so the id and times
        /// come back with it.
        /// </summary>
        [JsonConstructor]
        public StatisticsGroupDto(
            int statisticsGroupId,
            string name,
            int statisticsGroupType,
            int displayOrder,
            int? chartType,
            int? groupBy,
            string timestamp,
            DateTime updatedUtcTime,
            IReadOnlyList<StatisticsDto> statistics)
        {
            this.statisticsGroupId = statisticsGroupId;
            this.name = name;
            this.statisticsGroupType = statisticsGroupType;
            this.displayOrder = displayOrder;
            this.chartType = chartType;
            this.groupBy = groupBy;
            this.timestamp = timestamp;
            this.updatedUtcTime = updatedUtcTime;
            this.statistics = statistics;
        }

        /// <summary>
        /// Leaves statisticsGroupId at 0, timestamp at null and updatedUtcTime at DateTime.MinValue
        /// until storage fills them.
        /// </summary>
        public StatisticsGroupDto(
            string name,
            int statisticsGroupType,
            int displayOrder,
            int? chartType,
            int? groupBy,
            IReadOnlyList<StatisticsDto> statistics)
        {
            this.name = name;
            this.statisticsGroupType = statisticsGroupType;
            this.displayOrder = displayOrder;
            this.chartType = chartType;
            this.groupBy = groupBy;
            this.statistics = statistics;
        }

        /// <summary>
        /// Because StatisticsGroupId is copied, a later save of the result goes to UpdateAsync
        /// instead of creating a second group.
        /// </summary>
        public StatisticsGroupDto Update(
            string name,
            int statisticsGroupType,
            int displayOrder,
            int? chartType,
            int? groupBy,
            IReadOnlyList<StatisticsDto> statistics)
            => new StatisticsGroupDto(
                statisticsGroupId: StatisticsGroupId,
                name: name,
                statisticsGroupType: statisticsGroupType,
                displayOrder: displayOrder,
                chartType: chartType,
                groupBy: groupBy,
                timestamp: Timestamp,
                updatedUtcTime: UpdatedUtcTime,
                statistics: statistics);

        /// <summary>
        /// Called by the updater registered in StatisticsDatabase with the id and times from
        /// storage; all content fields are copied unchanged.
        /// </summary>
        public StatisticsGroupDto SetMetadata(
            int statisticsGroupId,
            string timestamp,
            DateTime updatedUtcTime)
            => new StatisticsGroupDto(
                statisticsGroupId: statisticsGroupId,
                name: Name,
                statisticsGroupType: StatisticsGroupType,
                displayOrder: DisplayOrder,
                chartType: ChartType,
                groupBy: GroupBy,
                timestamp: timestamp,
                updatedUtcTime: updatedUtcTime,
                statistics: Statistics);
    }
}
