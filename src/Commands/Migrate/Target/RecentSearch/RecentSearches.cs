/*
 * Wraps an array of recent searches so they are stored as one document.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch
{
  public class RecentSearches
  {
    public RecentSearch[] Searches { get; set; }

    public RecentSearches(RecentSearch[] searches)
    {
      Searches = searches;
    }
  }
}
