/*
 * Converts the source's recent searches to the target form and swaps each view timeline id for the
 * mapped timeline key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Helpers;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch;

internal class RecentSearchMigrator
{
  public static RecentSearches MigrateRecentSearches(SourceDatabaseReader reader, MigrationInfo migrationInfo, CancellationToken cancellationToken)
  {
    var sourceRecentSearches = reader.GetRecentSearches(cancellationToken);
    if (sourceRecentSearches == null)
      return null;

    var recentSearches = sourceRecentSearches.Searches.Select(
      sourceSearch =>
      {
        // An id missing from the map yields null, which drops the search.
        var viewTimeline = migrationInfo.SourceTimelineIdToTargetTimelineMap.GetValueOrDefault(sourceSearch.ViewTimelineId);
        return viewTimeline != null ? new RecentSearch(sourceSearch.Time, viewTimeline.TimelineKey) : null;
      })
      .Where(x => x != null);

    // ToArray runs the lazy query here.
    return new RecentSearches(recentSearches.ToArray());
  }
}
