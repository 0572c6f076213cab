/*
 * Holds one statistic of a statistics group as an immutable value that Json.NET reads through the
 * marked constructor. Two factories build its two shapes. A group statistic has a key, group keys,
 * folder keys, an operator and a visibility flag. A top statistic has a top count, a top type and
 * a single folder key. Each factory leaves the other shape's fields at null, so readers can tell
 * the shape by which fields are set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics
{
    public class StatisticsDto
    {
        private readonly string key;
        private readonly string name;
        private readonly int color;
        private readonly string schemaName;
        private readonly string statisticsType;
        private readonly int? topCount;
        private readonly int? topType;
        /// <summary>
        /// The lists hold the arrays given to the constructor without copying them, so a caller
        /// that later changes such an array also changes this object.
        /// </summary>
        private readonly IReadOnlyList<StatisticsGroupKeyDto> groupKeys;
        private readonly IReadOnlyList<string> folderKeys;
        private readonly string folderKey;
        private readonly string @operator;
        private readonly bool? isVisible;

        public string Key => key;
        public string Name => name;
        public int Color => color;
        public string SchemaName => schemaName;
        public string StatisticsType => statisticsType;
        public int? TopCount => topCount;
        public int? TopType => topType;
        public IReadOnlyList<StatisticsGroupKeyDto> GroupKeys => groupKeys;
        public IReadOnlyList<string> FolderKeys => folderKeys;
        public string FolderKey => folderKey;
        public string Operator => @operator;
        public bool? IsVisible => isVisible;

        /// <summary>
        /// The fields have no setters, so Json.NET builds the object through this constructor and
        /// matches each parameter to a JSON property by name.
        /// </summary>
        [JsonConstructor]
        public StatisticsDto(
            string key, 
            string name,
            int color,
            string schemaName,
            string statisticsType,
            int? topCount,
            int? topType,
            StatisticsGroupKeyDto[] groupKeys,
            string[] folderKeys,
            string folderKey,
            string @operator,
            bool? isVisible)
        {
            this.key = key;
            this.name = name;
            this.color = color;
            this.schemaName = schemaName;
            this.statisticsType = statisticsType;
            this.topCount = topCount;
            this.topType = topType;
            this.groupKeys = groupKeys;
            this.folderKeys = folderKeys;
            this.folderKey = folderKey;
            this.@operator = @operator;
            this.isVisible = isVisible;
        }

        /// <summary>
        /// isVisible is a plain bool here, so a group statistic always carries true or false and
        /// never null. topCount, topType and folderKey stay null.
        /// </summary>
        public static StatisticsDto CreateGroupStatisticsDto(
            string key,
            string name, 
            int color,
            string schemaName,
            string statisticsType,
            StatisticsGroupKeyDto[] groupKeys,
            string[] folderKeys,
            string @operator,
            bool isVisible)
            => new StatisticsDto(
                key: key,
                name: name, 
                color: color,
                schemaName: schemaName,
                statisticsType: statisticsType,
                topCount: default(int?),
                topType: default(int?),
                groupKeys: groupKeys,
                folderKeys: folderKeys,
                folderKey: default(string),
                @operator: @operator,
                isVisible: isVisible);

        /// <summary>
        /// Top statistics have no key and no group or folder key lists. isVisible and operator stay
        /// null, while topCount and topType are always set.
        /// </summary>
        public static StatisticsDto CreateTopStatisticsDto(
            string name, 
            int color,
            string schemaName,
            string statisticsType,
            int topCount,
            int topType,
            string folderKey)
            => new StatisticsDto(
                key: default(string),
                name: name, 
                color: color,
                schemaName: schemaName,
                statisticsType: statisticsType,
                topCount: topCount,
                topType: topType,
                groupKeys: default(StatisticsGroupKeyDto[]),
                folderKeys: default(string[]),
                folderKey: folderKey,
                @operator: default(string),
                isVisible: default(bool?));
    }
}
