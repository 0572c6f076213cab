/*
 * Plain property holder that links a group id, a timeline id and a key.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbGroupStatistics
    {
        public int GroupId { get; set; }
        public int TimelineId { get; set; }
        public string Key { get; set; }
    }
}
