/*
 * Top-statistics row. A statistic with the same TimelineId and Key becomes a top statistic built
 * from MaximumQueryResults and QueryType.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbTopStatistics
    {
        public int TimelineId { get; set; }
        public string Key { get; set; }
        public int QueryType { get; set; }
        public long MaxCount { get; set; }
        public int MaximumQueryResults { get; set; }
    }
}
