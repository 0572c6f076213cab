/*
 * Source statistics-group row. StatisticsGroupConverter sorts groups by Id, matches statistics to
 * a group through that Id, and names the group by DisplayName, falling back to Key.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics
{
    public class SourceDbStatisticsGroup
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public string ParentKey { get; set; }
        public string Name { get; set; }
        public int StatisticsId { get; set; }
        public int GroupId { get; set; }
        public long TimelineId { get; set; }
        public int Position { get; set; }
        public int Kind { get; set; }
        public long Value { get; set; }
    }
}
