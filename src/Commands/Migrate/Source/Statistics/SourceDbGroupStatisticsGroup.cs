/*
 * Mutable holder for one source statistics-group row with no conversion or checks. StartTime and
 * EndTime stay raw long values, while LastUsed is already a DateTime.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbGroupStatisticsGroup
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public string ParentKey { get; set; }
        public string Color { get; set; }
        public DateTime LastUsed { get; set; }
        public int UseCounter { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ParentId { get; set; }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
    }
}
