/*
 * Pairs a key with an int report group type and cannot be changed after construction;
 * StatisticsDto holds a list of these for group statistics.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics
{
    public class StatisticsGroupKeyDto
    {
        private readonly string key;
        private readonly int reportGroupType;

        public string Key => key;
        public int ReportGroupType => reportGroupType;

        public StatisticsGroupKeyDto(
            string key,
            int reportGroupType)
        {
            this.key = key;
            this.reportGroupType = reportGroupType;
        }
    }
}
