/*
 * Holds one recent search, pairing the searched text with the key of the timeline it searched.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch
{
  public class RecentSearch
  {
    public string SearchText { get; set; }

    public string TimelineKey { get; set; }

    public RecentSearch(string searchText, string timelineKey)
    {
      SearchText = searchText;
      TimelineKey = timelineKey;
    }
  }
}
