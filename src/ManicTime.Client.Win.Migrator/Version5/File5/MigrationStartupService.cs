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

            var recentSearches = this.sourceReader.ReadRecentSearches(migrationInfo, cancellationToken);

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

            var quickBooksSettings = this.sourceReader.ReadQuickBooksSettings(cancellationToken);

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

            MigrateGeneralSettings(migrationInfo, ref settings, cancellationToken);
            MigrateTimelineSettings(ref settings, cancellationToken);
            MigrateTagSettings(ref settings, cancellationToken);
            MigrateReportSettings(ref settings, cancellationToken);

            await this.settingsDatabase.SaveAsync(settings, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task MigrateTagSourcesAsync(MigrationInfo migrationInfo, CancellationToken cancellationToken)
    {
        using (Logger.LogBlock(ResourceStrings.GetString(34380), null))
        {
            Logger.Log(ResourceStrings.GetString(34397));

            var tagSourceInstances = this.sourceReader.ReadTagSourceInstances(migrationInfo, cancellationToken);
            var tagSourceIdMap = new Dictionary<int, int>();

            foreach (var tagSourceInstance in tagSourceInstances)
            {
                var sourceId = tagSourceInstance.Item1;
                var document = tagSourceInstance.Item2;

                var savedDocument = await this.tagSourceInstanceDatabase.SaveAsync(document, cancellationToken).ConfigureAwait(false);

                tagSourceIdMap.Add(sourceId, savedDocument.Id);
            }

            var tagCombinationLists = this.sourceReader.ReadTagCombinationLists(tagSourceIdMap, cancellationToken);

            foreach (var tagCombinationList in tagCombinationLists)
                await this.tagCombinationListDatabase.SaveAsync(tagCombinationList, cancellationToken).ConfigureAwait(false);
        }
    }
}
