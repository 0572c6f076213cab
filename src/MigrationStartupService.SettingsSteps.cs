/*
 * Moves user data from the old source store into the new databases, in four separate steps: recent
 * searches, another group of settings, the general settings document, and tag source instances
 * with their cached tag combinations. Each step opens a log block, reads through the shared source
 * reader, converts the data and saves it with the cancellation token. Tag sources run in two
 * phases, because the cache documents need the new instance IDs.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource;

internal partial class MigrationStartupService : IStartupService
{
    private async Task MigrateUserSearchesAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        using (Logger.LogBlock("MigrateUserSearchesAsync", null))
        {
            Logger.Log("Reading recent searches");

            var recentSearches = RecentSearchMigrator.MigrateRecentSearches(this.sourceReader, migrationInfo, cancellationToken);

            // A null result means there are no searches to move, so nothing is saved.
            if (recentSearches == null)
                return;

            await this.recentSearchesDatabase.SaveAsync(recentSearches, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task MigrateQuickBooksSettingsAsync(CancellationToken cancellationToken)
    {
        using (Logger.LogBlock(ResourceStrings.GetString(34539), null))
        {
            Logger.Log(ResourceStrings.GetString(34544));

            var quickBooksSettings = QuickBooksSettingsMigrator.MigrateQuickBooksSettings(this.sourceReader, cancellationToken);

            // As with searches, a null result skips the save.
            if (quickBooksSettings == null)
                return;

            await this.quickBooksSettingsDatabase.SaveAsync(quickBooksSettings, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task MigrateSettingsAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        using (Logger.LogBlock("MigrateSettingsAsync", null))
        {
            Logger.Log("Reading settings");

            var settings = new DynamicSettings();

            // Each step takes the settings by ref, so it may replace the instance, and each later
            // step works on what the earlier ones left.
            ApplyTargetSettings(migrationInfo, ref settings, cancellationToken);
            UpdateSettingsFromSource(ref settings, cancellationToken);
            ApplyTagShortcuts(ref settings, cancellationToken);
            ApplyPinnedTags(ref settings, cancellationToken);

            await this.settingsDatabase.SaveAsync(settings, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task MigrateTagSourcesAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        using (Logger.LogBlock(ResourceStrings.GetString(34380), null))
        {
            Logger.Log(ResourceStrings.GetString(34397));

            var tagSourceInstances = TagSourceHelper.CreateTagSourceInstanceDocuments(this.sourceReader, migrationInfo, cancellationToken);
            var tagSourceIdMap = new Dictionary<int, int>();

            foreach (var tagSourceInstance in tagSourceInstances)
            {
                var sourceId = tagSourceInstance.Item1;
                var document = tagSourceInstance.Item2;

                // The saved document carries the new database ID, which the source ID is mapped
                // to.
                var savedDocument = await this.tagSourceInstanceDatabase.SaveAsync(document, cancellationToken).ConfigureAwait(false);

                // For example, source ID 7 saved as 42 gives the entry 7 → 42. A repeated source
                // ID makes Add throw and stops this step.
                tagSourceIdMap.Add(sourceId, savedDocument.TagSourceInstanceId);
            }

            // This must run after the loop, since cache documents are built through the finished
            // ID map.
            var tagCombinationLists = TagSourceHelper.CreateTagSourceInstanceCacheDocuments(this.sourceReader, tagSourceIdMap, cancellationToken);

            foreach (var tagCombinationList in tagCombinationLists)
                await this.tagCombinationListDatabase.SaveTagCombinationListAsync(tagCombinationList, cancellationToken).ConfigureAwait(false);
        }
    }
}
