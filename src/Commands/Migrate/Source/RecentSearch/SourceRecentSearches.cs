/*
 * Recent searches read from the source, each tied to a view timeline by its id.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch
{
    public class SourceRecentSearches
    {
        public SourceRecentSearch[] Searches { get; set; }
    }

    public class SourceRecentSearch
    {
        public int ViewTimelineId { get; set; }

        // The searched text.
        public string Time { get; set; }
    }
}
