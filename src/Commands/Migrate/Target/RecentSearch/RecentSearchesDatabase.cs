/*
 * Saves a set of recent searches to a document database. The constructor registers the
 * RecentSearches document type with the database before SaveAsync runs, and SaveAsync creates one
 * new document from the whole set.
 */
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch
{
  public class RecentSearchesDatabase
  {
    private readonly DocumentDatabase _documentDatabase;

    public RecentSearchesDatabase(DocumentDatabase documentDatabase)
    {
      _documentDatabase = documentDatabase;
      _documentDatabase.Configure<RecentSearches>(DocumentConfiguration.Create<RecentSearches>());
    }

    public async Task SaveAsync(RecentSearches recentSearches, CancellationToken cancellationToken)
    {
      await _documentDatabase.CreateAsync(recentSearches, cancellationToken).ConfigureAwait(false);
    }
  }
}
