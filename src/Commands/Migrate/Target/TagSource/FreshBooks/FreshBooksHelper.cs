/*
 * Converts a FreshBooks tag source document from the source format to the target format. The
 * source settings are deserialized from the document's Settings JSON and copied field by field
 * into FreshBooksTagSourceSettings. The per-project daily entries are read from the source
 * database and added as Documents. The result is serialized back into the same document, which is
 * returned.
 */
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks
{
    public static class FreshBooksHelper
    {
        public static SourceTagSourceInstanceDocument MigrateDocument(SourceTagSourceInstanceDocument document, SourceDatabaseReader sourceDatabaseReader, CancellationToken cancellationToken)
        {
            // The Settings string must be JSON in the source FreshBooks settings shape, because
            // the cast assumes that type.
            SourceFreshBooksTagSourceSettings settings = (SourceFreshBooksTagSourceSettings)JsonConvert.DeserializeObject(document.Settings, typeof(SourceFreshBooksTagSourceSettings));
            // These rows come from the source database, not from the document's JSON. The token
            // lets the caller cancel the read.
            var projectDtos = sourceDatabaseReader.GetFreshBooksDailyTimeEntriesPerProject(cancellationToken);

            // Every source setting is carried over unchanged. Documents is the only value added.
            FreshBooksTagSourceSettings targetSettings = new FreshBooksTagSourceSettings
            {
                FreshBooksOAuthCredentials = settings.FreshBooksOAuthCredentials,
                ProjectModelItems = settings.ProjectModelItems,
                LastWorkUpdateFrom = settings.LastWorkUpdateFrom,
                LastWorkUpdateTo = settings.LastWorkUpdateTo,
                EnableRounding = settings.EnableRounding,
                NeverRoundToZero = settings.NeverRoundToZero,
                RoundingPrecisionInMinutes = settings.RoundingPrecisionInMinutes,
                RoundingOption = settings.RoundingOption,
                GroupByOption = settings.GroupByOption,
                Documents = projectDtos.Select(dto => new FreshBooksDailyTimeEntryPerProjectDocument
                {
                    PluginOwnedTimeEntryIds = dto.PluginOwnedTimeEntryIds,
                    Index = $"{dto.Date}:{dto.ProjectId}"
                }).ToArray()
            };

            // The document passed in is changed in place: its Settings are replaced with the
            // target-format JSON.
            document.Settings = JsonConvert.SerializeObject(targetSettings, new JsonSerializerSettings());

            return document;
        }
    }
}
